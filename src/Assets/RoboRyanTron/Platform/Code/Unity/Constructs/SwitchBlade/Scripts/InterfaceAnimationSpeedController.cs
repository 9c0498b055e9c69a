using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util;
using UnityEngine;
using System;

public class InterfaceAnimationSpeedController : SwitchBladeInitializableBehaviour {

	public event Action onSeqencePanelSpeedChange = () => {};
	private LensManager<AnimationSpeedLens> sequencePanelManager = new LensManager<AnimationSpeedLens> ();

	#region Public Functions
	/// <summary>
	/// Requests a speed multiplier for the animations of the sequence/loading panel.
	/// </summary>
	public AnimationSpeedLens RequestLens(int priority, float speedMultiplier)
	{
		// Listeners are notified immediately and again whenever the lens's Always callback fires,
		// so they can re-read GetSequencePanelSpeed.
		var result = sequencePanelManager.CreateLens ();
		result.Priority = priority;
		result.SpeedMultiplier = speedMultiplier;

		result.Always (() => {
			this.onSeqencePanelSpeedChange();
		});
		this.onSeqencePanelSpeedChange();

		return result;
	}

	/// <summary>
	/// Iterates through the animation lenses to find the animation with the highest priority, and return the SpeedMultiplier
	/// </summary>
	/// <returns>The sequence panel speed.</returns>
	public float GetSequencePanelSpeed()
	{
		// With no lenses the speed is 1. Only a strictly higher priority replaces the current
		// pick, so on a tie the first lens found wins.
		var resultSpeed = 1f;
		AnimationSpeedLens resultLens = null;

		var investigate = sequencePanelManager.Lenses;
		foreach (AnimationSpeedLens lens in investigate) {
			if (resultLens == null || resultLens.Priority < lens.Priority) {
				resultLens = lens;
				resultSpeed = resultLens.SpeedMultiplier;
			}
		}

		return resultSpeed;
	}
	#endregion
}
