using UnityEngine;
using System.Collections.Generic;
using DALRARA.SwitchBlade.Dialog;

namespace DALRARA.SwitchBlade.Dialog.Test
{
	/// <summary>
	/// An example of how to enqueue dialog, localized, on a queue.
	/// </summary>
	public class DialogQueueLocalizationTest : MonoBehaviour
	{
		[SwitchBladeInject] DialogQueue queue;
		[SwitchBladeInject] LocalizedDialogGenerator generator;

		public List<string> LocalizationKeys = new List<string>();

		void Start ()
		{
			// Keys are generated and enqueued in list order, all during Start.
			foreach (var lockey in LocalizationKeys)
				generator.Generate(lockey, queue).Enqueue();
		}
	}
}
