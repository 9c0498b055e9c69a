/*
 * Keeps at most one character portrait alive across displayed payloads, keyed by the
 * CharacterPortraitId in each payload. A different character finishes the old portrait, flushes
 * the focus lens, and creates anew. The same character with another orientation only turns the
 * existing portrait. A payload without an id, or a dismissal, clears everything through CleanAll.
 * When the focus system returns a lens for the character, no portrait art is created.
 */
using UnityEngine;
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using Zenject;

namespace DALRARA.SwitchBlade.Dialog
{
	/// <summary>
	/// Displays the portrait of a character, if its id is in the CharacterPortraitId information.
	/// </summary>
	public class DialogPortraitDisplayer : SwitchBladeInitializableBehaviour, IDisplayDialogListener, IDismissDialogListener
	{
		public RectTransform PortraitParent;
		[SwitchBladeInjectOptional] ArtFactory artFactory;
		[SwitchBladeInjectOptional] ICharacterFocusSystem focusSystem;

		public List<GameObject> ActiveWhenPortraitPresent = new List<GameObject>();

		/// <summary>
		/// Id of the last displayed character, compared against each new id; null after CleanAll.
		/// </summary>
		CharacterPortraitId? currentId = null;
		ICharacterPortrait currentPortrait = null;
		
		ILens focusLens = null;

		#region IDisplayDialogListener implementation

		public void OnDisplayPayload (DisplayPayloadInfo evt, ISequenceQueue queue)
		{
			CharacterPortraitId id;
			if (evt.Payload.Information.TryResolve<CharacterPortraitId>(out id))
			{
				var orientedRight = id.OrientedRight;
				bool destroy = false;
				bool create = false;

				// Example: showing A then B sets both destroy and create; showing A facing right
				// then A facing left only calls ChangeOrientation.
				if (currentId.HasValue)
				{
					if (currentId.Value.CharacterId != id.CharacterId)
					{
						destroy = true;
						create = true;
					}
					else if (currentId.Value.OrientedRight != id.OrientedRight && currentPortrait != null)
					{
						currentPortrait.ChangeOrientation(orientedRight);
					}
				}
				else
					create = true;
				
				if (destroy)
				{
					LensUtilities.FlushLens(ref focusLens);
					if (currentPortrait != null)
					{
						currentPortrait.Finish();
						currentPortrait = null;
					}
				}
				if (create)
				{
					if (focusSystem != null)
					{
						focusLens = focusSystem.TryFocusCharacter(id);
					}
					// Art is created only when no focus lens was obtained; with neither service
					// injected, currentPortrait stays null.
					if (artFactory != null && focusLens == null)
					{
						currentPortrait = artFactory.Create(PortraitParent, id);
					}
				}

				// Stored even when nothing was created, so a later payload for the same character
				// does not retry creation.
				currentId = id;
			}
			else
				CleanAll();
			
			bool portraitPresent = currentPortrait != null;
			foreach (var go in ActiveWhenPortraitPresent)
			{
				if (go.activeSelf != portraitPresent)
					go.SetActive(portraitPresent);
			}
		}
		#endregion

		#region IDismissDialogListener implementation

		public void OnDismissQueue (DismissDialogQueueInfo evt, ISequenceQueue queue)
		{
			CleanAll();	
		}

		private void CleanAll ()
		{
			if (currentPortrait != null)
			{
				currentPortrait.Finish();
				currentPortrait = null;
			}
			currentId = null;
			// Besides finishing the portrait and flushing the lens, this deactivates the portrait
			// parent's GameObject.
			PortraitParent.gameObject.SetActive(false);

			LensUtilities.FlushLens(ref focusLens);
		}
		#endregion

		public class ArtFactory : Factory<RectTransform, CharacterPortraitId, ICharacterPortrait> { }
	}
}
