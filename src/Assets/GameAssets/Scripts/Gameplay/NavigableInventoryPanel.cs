/*
 * Shows three inventory category buttons (monsters, weapons, crystals), each opening a selection
 * panel dive over its injected element list. The scene's button serves as the first entry and the
 * other two are cloned from it under the same parent, so list index 0, 1 and 2 map to characters,
 * weapons and crystals. New item counts on the buttons are refreshed on initialization, before
 * each activation and when a dive ends. The scroll view is turned off while the panel animates and
 * turned back on once it is fully active.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using UnityEngine.UI;
using Zenject;


public class NavigableInventoryPanel : NavigablePanel
{
	public LayoutGroup MainPanelMargins;
	[SwitchBladeInject]SelectionPanel.Factory selectionPanelFactory;
	IDepthPanel mySelectionPanel;
	[SwitchBladeInject]IInstantiator instantiator;

	[SwitchBladeInject("GrayboxCharacters")]List<ILens<ISelectableElement>> characters;
	[SwitchBladeInject("GrayboxCrystals")]List<ILens<ISelectableElement>> crystals;
	[SwitchBladeInject("GrayboxWeapons")]List<ILens<ISelectableElement>> weapons;

	public EmptySlotProfile emptySlotProfile;
	[SwitchBladeInject] SelectionSortingByLevel sortByLevel;
	[SwitchBladeInject]SelectionSortingByTimer byTimer;

	public InventoryButton InventoryButtonComp;

	/// <summary>
	/// Indexes are fixed by the order of the Add calls in Initialized, and every later
	/// UpdateNewCount call depends on it.
	/// </summary>
	List<InventoryButton> InventoryButtons = new List<InventoryButton>();

	public ScrollRect scrollRect;
	public string panelLocalizedId
	{
		get { return "Inventory"; }
	}

	protected override void Initialized()
	{
		MainPanelMargins.padding.top = Mathf.RoundToInt(UserInterfaceConstants.GameHUDTopMargin);
		MainPanelMargins.padding.bottom = Mathf.RoundToInt(UserInterfaceConstants.NavOverlayWholeMargin + UserInterfaceConstants.BasicMargins.z);
		InventoryButtons.Add(InventoryButtonComp);
		// Each clone is parented next to the template, so all three sit in the same layout group.
		InventoryButtons.Add(instantiator.InstantiatePrefabForComponent<InventoryButton>(InventoryButtonComp, InventoryButtonComp.transform.parent));
		InventoryButtons.Add(instantiator.InstantiatePrefabForComponent<InventoryButton>(InventoryButtonComp, InventoryButtonComp.transform.parent));

		InventoryButtons[0].Configure("Monsters", TextAnchor.MiddleLeft, OpenCharacterInventory);
		InventoryButtons[1].Configure("Weapons", TextAnchor.MiddleRight, OpenWeaponInventory);
		InventoryButtons[2].Configure("Crystals", TextAnchor.MiddleLeft, OpenCrystalInventory);
		InventoryButtons[0].UpdateNewCount(characters);
		InventoryButtons[1].UpdateNewCount(weapons);
		InventoryButtons[2].UpdateNewCount(crystals);
	}

	public void OpenCharacterInventory()
	{
		SetDive(true);
		// All three categories share mySelectionPanel; a panel left over from a dive would be
		// reused as is, and EndDive clears it so the next dive builds one for its own list.
		if(mySelectionPanel == null)
		{
			mySelectionPanel = selectionPanelFactory.Create
			(
				new SelectionPanelInfo
				(
					EndDive,
					null,
					characters,
					emptySlotProfile,
					null,
					null,
					new List<ISelectionSortingMetric>
					{
						sortByLevel
					},
					null
				)
			);
		}
		mySelectionPanel.SetActive(true);	
	}

	public void OpenCrystalInventory()
	{
		SetDive(true);
		if(mySelectionPanel == null)
		{
			mySelectionPanel = selectionPanelFactory.Create
			(
				new SelectionPanelInfo
				(
					EndDive,
					null,
					crystals,
					emptySlotProfile,
					null,
					null,
					new List<ISelectionSortingMetric>
					{
						byTimer,
					},
					byTimer
				)
			);
		}
		mySelectionPanel.SetActive(true);
	}

	public void OpenWeaponInventory()
	{
		SetDive(true);
		if(mySelectionPanel == null)
		{
			mySelectionPanel = selectionPanelFactory.Create
			(
				new SelectionPanelInfo
				(
					EndDive,
					null,
					weapons,
					emptySlotProfile,
					null,
					null,
					new List<ISelectionSortingMetric>
					{
						sortByLevel
					},
					null
				)
			);
		}
		mySelectionPanel.SetActive(true);
	}

	public void EndDive()
	{
		SetDive(false);
		mySelectionPanel.SetActive(false);
		// Clearing the reference means the next Open call creates a new panel for whichever
		// category was picked.
		mySelectionPanel = null;
		InventoryButtons[0].UpdateNewCount(characters);
		InventoryButtons[1].UpdateNewCount(weapons);
		InventoryButtons[2].UpdateNewCount(crystals);
	}

	public override void BeforeActivation()
	{
		base.BeforeActivation();
		InventoryButtons[0].UpdateNewCount(characters);
		InventoryButtons[1].UpdateNewCount(weapons);
		InventoryButtons[2].UpdateNewCount(crystals);
		// The scroll view stays off through the activation animation and is turned back on in
		// AfterActivation.
		scrollRect.enabled = false;
	}

	public override void AfterActivation()
	{
		scrollRect.enabled = true;
	}

	public override void AfterInactivation()
	{
		scrollRect.enabled = false;
		base.AfterInactivation();
	}
}
