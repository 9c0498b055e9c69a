/*
 * Sets up an inventory tab button's label, alignment and click action. It shows a badge with the
 * count of new items among the given lenses and hides the badge when none are new.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade;

public class InventoryButton : SwitchBladeInitializableBehaviour {
	public LayoutGroup LayoutGroup;
	public Text ButtonText;
	public Button Button;
	public NotificationBadge NotificationBadge;

	public void Configure(string name, TextAnchor alignment, System.Action addToButton)
	{
		LayoutGroup.childAlignment = alignment;
		ButtonText.text = name;
		Button.onClick.AddListener(() => { addToButton(); });
	}

	public void UpdateNewCount(List<ILens<ISelectableElement>> fromList)
	{
		// The count is rebuilt on each call, so the badge reflects only the list passed in.
		int count = 0;
		foreach (var l in fromList)
			if (l.Data.IsNew)
				count++;

		// Keep track of the number of new items to track and manage the red notification badge
		if (count == 0) {
			this.NotificationBadge.SetActive (false);
		} else {
			this.NotificationBadge.SetActive (true);
			this.NotificationBadge.UpdateBadgeText (count.ToString ());
		}
	}
}
