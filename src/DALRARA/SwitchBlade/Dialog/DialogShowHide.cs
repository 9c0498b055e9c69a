/*
 * Shows the CanvasGroup while the queue is visible and hides it otherwise. It refreshes on each
 * change in the queue's visibility and on each displayed payload.
 */
using UnityEngine;
using DALRARA.SwitchBlade.Util;

namespace DALRARA.SwitchBlade.Dialog
{
	/// <summary>Immediately hides/shows an object based on visibility of the dialog.</summary>
	public class DialogShowHide : SwitchBladeInitializableBehaviour, IDisplayDialogListener
	{
		[SwitchBladeInject] DialogQueue queue;
		public CanvasGroup Group;

		protected override void Initialized ()
		{
			// The subscription happens here only when active and enabled, pairing with the
			// unsubscribe in OnDisable.
			if (isActiveAndEnabled)
				InitializedThenEnabled();	
		}

		protected override void InitializedThenEnabled ()
		{
			UpdateState();
			queue.IsVisible.OnValueChanged += UpdateState;
		}

		void OnDisable ()
		{
			queue.IsVisible.OnValueChanged -= UpdateState;
		}

		void UpdateState ()
		{
			if (queue.IsVisible.Current)
			{
				Group.alpha = 1f;
				// While visible, the group takes raycasts and input only if the latest displayed
				// payload does not block advancement.
				var block = !queue.LatestDisplayedPayload.Value.BlocksAdvancement;
				Group.blocksRaycasts = Group.interactable = block;
			}
			else
			{
				Group.alpha = 0f;
				Group.blocksRaycasts = Group.interactable = false;
			}
		}

		#region IDisplayDialogListener implementation

		public void OnDisplayPayload (DisplayPayloadInfo evt, ISequenceQueue queue)
		{
			UpdateState();
		}
		#endregion
	}
}
