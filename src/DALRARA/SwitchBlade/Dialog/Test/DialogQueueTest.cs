/*
 * Feeds the inspector list of test dialogs into the injected DialogQueue one at a time. It waits
 * out each entry's DelayBeforeEnqueuing, counted from when the previous entry was enqueued.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace DALRARA.SwitchBlade.Dialog.Test
{
	/// <summary>
	/// A test script for the dialog queue.
	/// </summary>
	public class DialogQueueTest : MonoBehaviour
	{
		[SwitchBladeInject] DialogQueue queue;
		
		[System.Serializable]
		public class TestDialog
		{
			[TextArea] public string MarkupText;
			public string CharacterId;
			public float DelayBeforeEnqueuing;
			public float MaxDuration;
			public bool Interrupts;
			public bool PausesGame;
			public bool OrientedLeft = true;
		}
		
		public List<TestDialog> dialogs = new List<TestDialog>();

		IEnumerator Start ()
		{
			int index = 0;
			float t = 0;
			while (index < dialogs.Count)
			{
				// Unscaled time is unaffected by Time.timeScale. Example: delays of 1 and 2
				// enqueue the entries about 1 and 3 seconds after start, and a delay of 0 enqueues
				// in the same frame.
				if (dialogs[index].DelayBeforeEnqueuing > t)
				{
					yield return null;
					t += Time.unscaledDeltaTime;
				}
				else
				{
					float? timeLimit = null;
					// A MaxDuration of zero or less gives no time limit.
					if (dialogs[index].MaxDuration > 0)
					{
						timeLimit = dialogs[index].MaxDuration;	
					}
					var dialog = new DialogMarkupText
					{
						Text = dialogs[index].MarkupText,
					};
					var portrait = new CharacterPortraitId(dialogs[index].CharacterId, dialogs[index].OrientedLeft);
					
					var item = new BasicActionResponse<DialogMarkupText, CharacterPortraitId>(dialog, portrait);
					// Each test payload allows user advancement; Interrupts only chooses between
					// the interrupting and the normal enqueue call.
					if (dialogs[index].Interrupts)
					{
						queue.EnqueueInterruptingDialog(new DialogPayload(false, dialogs[index].PausesGame, timeLimit, item));
					}
					else
					{
						queue.EnqueueDialog(new DialogPayload(false, dialogs[index].PausesGame, timeLimit, item));
					}
					t = 0;
					index++;
				}
			}
		}
	}
}
