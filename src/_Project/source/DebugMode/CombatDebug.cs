/*
 * Shows or hides the combat debug object by switching its own GameObject on or off, and hides it
 * as soon as initialization finishes.
 */
using DALRARA.SwitchBlade.Util;
using UnityEngine;
using DALRARA.SwitchBlade;

public class CombatDebug : SwitchBladeInitializableBehaviour
{
	protected override void Initialized()
	{
		base.Initialized();
		DisableCombatDebug();
	}

	public void EnableCombatDebug()
	{
		gameObject.SetActive(true);
	}

	public void DisableCombatDebug()
	{
		gameObject.SetActive(false);
	}

	public void ToggleCombatDebug()
	{
		if (gameObject.activeSelf)
		{
			DisableCombatDebug();
		}
		else
		{
			EnableCombatDebug();
		}
	}
}
