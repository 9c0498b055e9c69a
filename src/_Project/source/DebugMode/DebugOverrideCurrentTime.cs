/*
 * Returns the time picker's chosen time as an override, or null when the picker is set to now.
 */
using System;

using UnityEngine;
using Zenject;
using DALRARA.SwitchBlade;

public class DebugOverrideCurrentTime : MonoBehaviour
{
	[SwitchBladeInject]
	private TimePicker timePicker;

	public DateTime? TimeOverride
	{
		get
		{
			if (!timePicker.IsSetToNow)
			{
				return timePicker.PickedTime.Current;
			}

			return null;
		}
	}
}
