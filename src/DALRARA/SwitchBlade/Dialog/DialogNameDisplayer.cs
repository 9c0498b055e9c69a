/*
 * On each displayed payload, asks the optional injected factory for the name of the
 * CharacterPortraitId found in the payload and writes it into the text field. It then toggles the
 * listed objects to match whether a name was written.
 */
using UnityEngine;
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;
using Zenject;
using TMPro;

namespace DALRARA.SwitchBlade.Dialog
{
	/// <summary>
	/// Displays the name of a character with text, if its id is in the CharacterPortraitId information.
	/// </summary>
	public class DialogNameDisplayer : SwitchBladeInitializableBehaviour, IDisplayDialogListener
	{
		public TextMeshProUGUI Text;
		[SwitchBladeInjectOptional] NameFactory nameFactory;

		public List<GameObject> ActiveWhenNamePresent = new List<GameObject>();

		#region IDisplayDialogListener implementation

		public void OnDisplayPayload (DisplayPayloadInfo evt, ISequenceQueue queue)
		{
			bool nameIsPresent = false;
			CharacterPortraitId id;
			// Both the id and the factory are needed; if either is missing, the text is cleared
			// and the listed objects are turned off.
			if (evt.Payload.Information.TryResolve<CharacterPortraitId>(out id) && nameFactory != null)
			{
				Text.text = nameFactory.Create(id);
				nameIsPresent = true;
			}
			else
				Text.text = string.Empty;	
			
			foreach (var go in ActiveWhenNamePresent)
			{
				// SetActive is called only on objects whose state differs.
				if (go.activeSelf != nameIsPresent)
					go.SetActive(nameIsPresent);
			}
		}
		#endregion

		public class NameFactory : Factory<CharacterPortraitId, string> { }
	}
}
