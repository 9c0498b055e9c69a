/*
 * Lets the dropdown set Snitch's global LogType. The dropdown lists the LogType names and starts
 * on Snitch's current value. Each change casts the index to LogType and stores it locally and in
 * Snitch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class DebugConfigureLoggingLevel : MonoBehaviour
{
	[NonSerialized]
	public LogType logType;

	public TMP_Dropdown Dropdown;

	private void Start()
	{
		logType = Snitch.LogType;
		List<string> options = Enum.GetNames(typeof(LogType)).ToList();
		Dropdown.AddOptions(options.ToList());
		Dropdown.value = (int)Snitch.LogType;

		Dropdown.onValueChanged.AddListener(i =>
		{
			logType = (LogType) i;
			Snitch.LogType = logType;
		});

	}



}
