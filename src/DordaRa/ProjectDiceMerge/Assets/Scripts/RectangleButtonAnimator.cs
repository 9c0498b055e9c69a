/*
 * Fires one of three dispatchers when the button enters the pressed, normal or selected state. It
 * remembers the last state, so repeated calls for the same state dispatch only once.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class RectangleButtonAnimator : SwitchBladeInitializableBehaviour
{
	public BaseDispatcher Pressed;
	public BaseDispatcher Normal;
	public BaseDispatcher Selected;

	LastInput lastInput;

	protected override void Initialized()
	{
		// Starting from NONE makes the first call of any of the three methods dispatch.
		lastInput = LastInput.NONE;
	}

	public void PressedActive()
	{
		if(lastInput != LastInput.PRESS)
		{
			Pressed.Dispatch();
			lastInput = LastInput.PRESS;
		}
	}
	public void NormalActive()
	{
		if (lastInput != LastInput.NORMAL)
		{
			Normal.Dispatch();
			lastInput = LastInput.NORMAL;
		}
	}
	public void SelectedActive()
	{
		if (lastInput != LastInput.SELECTED)
		{
			Selected.Dispatch();
			lastInput = LastInput.SELECTED;
		}
	}

	/// <summary>
	/// NONE is only the starting marker; the three methods never set it.
	/// </summary>
	enum LastInput {PRESS, NORMAL, SELECTED, NONE}
}
