/*
 * Fills the dropdown with the DDNAUserMode names and selects the current Mode. Each new choice is
 * stored in Mode by casting the option index to the enum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class DebugConfigureDDNAUser : MonoBehaviour
{
	[NonSerialized]
	public DDNAUserMode Mode;

	public TMP_Dropdown Dropdown;

	private void Start()
	{
		List<string> options = Enum.GetNames(typeof(DDNAUserMode)).ToList();
		Dropdown.AddOptions(options.ToList());
		Dropdown.value = (int)Mode;

		Dropdown.onValueChanged.AddListener(i =>
		{
			Mode = (DDNAUserMode) i;
		});

	}



}
