using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public abstract class DebugSelectEnum<T> : MonoBehaviour where T : struct
{
	[NonSerialized]
	public T? Selected;

	public TMP_Dropdown Dropdown;

	private void Start()
	{
		List<string> options = new List<string> { "Default" };
		options.AddRange(Enum.GetNames(typeof(T)));
		Dropdown.AddOptions(options);
		Dropdown.value = Selected.HasValue ? Array.IndexOf(Enum.GetValues(typeof(T)), Selected.Value) + 1 : 0;

		Dropdown.onValueChanged.AddListener(i =>
		{
			Selected = i == 0 ? null : (T?)Enum.GetValues(typeof(T)).GetValue(i - 1);
		});
	}
}
