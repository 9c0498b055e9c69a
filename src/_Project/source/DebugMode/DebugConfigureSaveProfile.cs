/*
 * Fills the dropdown with the DebugSaveProfileOption names and starts it at Mode. Each selection
 * is stored in Mode by casting the option index to the enum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class DebugConfigureSaveProfile : MonoBehaviour
{
	[NonSerialized]
	public DebugSaveProfileOption Mode;

	public TMP_Dropdown Dropdown;

	private void Start()
	{
		List<string> options = Enum.GetNames(typeof(DebugSaveProfileOption)).ToList();
		Dropdown.AddOptions(options.ToList());
		Dropdown.value = (int)Mode;

		Dropdown.onValueChanged.AddListener(i =>
		{
			Mode = (DebugSaveProfileOption)i;
		});

	}



}
