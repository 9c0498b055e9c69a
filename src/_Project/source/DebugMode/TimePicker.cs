using System;
using System.Globalization;
using DALRARA.SwitchBlade.Util;
using TMPro;
using UnityEngine;

public class TimePicker : MonoBehaviour
{
	public TMP_InputField Input;

	private ObservableStruct<DateTime> pickedTime = new ObservableStruct<DateTime>(DateTime.Now);

	public bool IsSetToNow { get; private set; } = true;

	public IObservableValue<DateTime> PickedTime
	{
		get { return pickedTime; }
	}

	private void Start()
	{
		Input.onValueChanged.AddListener(text =>
		{
			DateTime picked;
			IsSetToNow = !DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out picked);
			if (!IsSetToNow)
			{
				pickedTime.UpdateValue(picked);
			}
		});
	}
}
