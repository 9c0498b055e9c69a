using DALRARA.SwitchBlade;
using UnityEngine;

public class AnimationSpeedSequencePanelConfig : SwitchBladeInitializableBehaviour
{
	[SerializeField]
	private int Priority = 1;
	[SerializeField]
	private float SpeedMultiplier = 2f;
	[SwitchBladeInject]
	private InterfaceAnimationSpeedController speedController;
	private AnimationSpeedLens lens;

	protected override void Initialized()
	{
		if (isActiveAndEnabled)
		{
			InitializedThenEnabled();
		}
	}

	protected override void InitializedThenEnabled()
	{
		if (lens == null)
		{
			lens = speedController.RequestLens(Priority, SpeedMultiplier);
		}
	}

	private void OnDisable()
	{
		if (lens != null)
		{
			lens.Finish();
			lens = null;
		}
	}
}
