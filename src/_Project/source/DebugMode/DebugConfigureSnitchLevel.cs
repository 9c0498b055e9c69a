/*
 * Lets the dropdown change Snitch's global SnitchLevel. The dropdown lists the enum names and
 * starts on the current level. Each change casts the index to SnitchLevel and writes it both
 * locally and to Snitch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class DebugConfigureSnitchLevel : MonoBehaviour
{
	[NonSerialized]
	public SnitchLevel snitchLevel;

	public TMP_Dropdown Dropdown;

	private void Start()
	{
		snitchLevel = Snitch.SnitchLevel;
		List<string> options = Enum.GetNames(typeof(SnitchLevel)).ToList();
		Dropdown.AddOptions(options.ToList());
		Dropdown.value = (int)Snitch.SnitchLevel;

		Dropdown.onValueChanged.AddListener(i =>
		{
			snitchLevel = (SnitchLevel) i;
			Snitch.SnitchLevel = snitchLevel;
		});

	}



}
