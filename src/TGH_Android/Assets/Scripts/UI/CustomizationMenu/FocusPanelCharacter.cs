/*
 * Shows a character's four weapon slots and its stats in a focus panel. The nested Factory claims
 * a pooled panel, builds the slot grid once per new instance, moves the panel's left and right
 * sides under the focus comp's secondary areas, and then calls ConfigurePanel. ConfigurePanel
 * subscribes to the character's onChange, so slots and stats are rebuilt on every change. Clicking
 * a slot starts a "dive": it opens an info panel or a weapon selection panel, and EndDive closes
 * it. ReturnToPool unsubscribes, deactivates the slots and releases the panel back to the pool.
 */
using System;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class FocusPanelCharacter : FocusPanel, IEmptySlotProvider {
    /// <summary>
    /// Holds one click listener per slot, in slot order, so the next reconfiguration can remove
    /// exactly the listeners it added.
    /// </summary>
    private List<UnityEngine.Events.UnityAction> cachedListeners = new List<UnityEngine.Events.UnityAction>();
    public GameObject WeaponSlotRow;
    public FillableSlot WeaponSlot;

    public EmptySlotProfile emptySlotProfile;
    private FocusComp focusComp;

    private List<FillableSlot> slots;
    public List<TextMeshProUGUI> StatText;

    private PoolingService pool;
    private SelectableCharacterWrapper character;

    [SwitchBladeInject]
    private SelectionPanel.Factory selectionPanelFactory;

    [SwitchBladeInject]
    private SelectableElementAssetService assetService;

    [SwitchBladeInject]
    private SelectionSortingByEquipped sortByEquipped;

    [SwitchBladeInject]
    private SelectionSortingByColour sortByColour;

    private IDepthPanel depthPanel;

    [SwitchBladeInject]
    InventoryUI inventoryUI;

    [SwitchBladeInject]
    private IInstantiator instantiator;

    public EmptySlotProfile EmptySlotProfile {
        get {
            return emptySlotProfile;
        }
    }

    /// <summary>
    /// Unsubscribing from the previous character first stops it from rebuilding this panel once it
    /// is replaced. withElement must be a SelectableCharacterWrapper; any other element casts to
    /// null.
    /// </summary>
    public override void ConfigurePanel(ISelectableElement withElement) {
        if (character != null) {
            character.onChange -= ReconfigurePanel;
        }

        character = withElement as SelectableCharacterWrapper;
        ReconfigurePanel();
        character.onChange += ReconfigurePanel;
    }

    private void ReconfigurePanel() {
        ReconfigureWeaponSlots();
        RebuildStats();
    }

    /// <summary>
    /// Writes stat i into StatText[i], so StatText needs at least as many entries as the character
    /// has stats. Any extra text entries keep their old values.
    /// </summary>
    private void RebuildStats() {
        var stats = character.Stats;
        for (int i = 0; i < stats.Count; i++) {
            StatText[i].text = stats[i].ToString();
        }

    }

    /// <summary>
    /// Relies on BuildSlots having filled slots with four entries, and on the loadout having at
    /// least four slots.
    /// </summary>
    private void ReconfigureWeaponSlots() {
        if (cachedListeners.Count > 0) {//clean up cached listeners
            for (int i = 0; i < 4; i++) {
                slots[i].Button.onClick.RemoveListener(cachedListeners[i]);
            }
        }

        cachedListeners.Clear();

        var wepLoad = character.GetWeaponLoadOut();
        for (int i = 0; i < 4; i++) {
            var slot = wepLoad[i];
            slots[i].LinkedSlot = slot;
            slots[i].Active = true;
            slots[i].Button.onClick.RemoveAllListeners();
            // The lambda captures the slot local declared inside the loop, so each button dives
            // into its own loadout slot rather than the last one.
            var listener = new UnityEngine.Events.UnityAction(() => {
                StartDive(slot);
            });

            cachedListeners.Add(listener);

            slots[i].Button.onClick.AddListener(listener);
        }
    }

    /// <summary>
    /// withSlot is treated as a UIWeaponSlot. depthPanel is kept so that EndDive can hide it later.
    /// </summary>
    private void StartDive(IUISlot withSlot) {
        var wepSlot = withSlot as UIWeaponSlot;

        switch (wepSlot.WeaponType) {
            case WeaponType.permanent:
                depthPanel = assetService.CreateInfoPanel(withSlot.Element.Data, EndDive);
                depthPanel.SetActive(true);
                focusComp.SelectionPanel.SetDive(true);
                break;
            case WeaponType.disabled:
                break;
            default:
                // EndDive is passed as the close callback. The panel lists every weapon from the
                // inventory UI, with the equipped and colour sorting metrics.
                var selectPanelInfo = new SelectionPanelInfo(EndDive, withSlot, inventoryUI.GetAllWeapons(), emptySlotProfile, null, null, new List<ISelectionSortingMetric>() { sortByEquipped, sortByColour }, null);
                depthPanel = selectionPanelFactory.Create(selectPanelInfo);
                depthPanel.SetActive(true);
                focusComp.SelectionPanel.SetDive(true);
                break;
        }
    }

    /// <summary>
    /// Used as the close callback by both kinds of dive panel. It clears the dive flag and drops
    /// the reference, so the next dive starts fresh.
    /// </summary>
    public void EndDive() {
        focusComp.SelectionPanel.SetDive(false);
        depthPanel.SetActive(false);
        depthPanel = null;
    }

    public override void ReturnToPool() {
        base.ReturnToPool();
        character.onChange -= ReconfigurePanel;

        foreach (FillableSlot slot in slots) {
            slot.Active = false;
        }

        focusComp = null;
        pool.Release(this);
    }

    /// <summary>
    /// Builds two rows of two slots. Row 0 is a clone of WeaponSlotRow and row 1 is the original.
    /// Slots 0–2 are new instances of the template, and slot 3 is the template itself.
    /// </summary>
    private void BuildSlots() {
        var slotParent = WeaponSlotRow.transform.parent;

        // The template is taken off its parent before any row is cloned at i=0. It is only
        // reparented when it becomes slot 3.
        WeaponSlot.transform.SetParent(null, false);

        var rows = new List<Transform>();
        slots = new List<FillableSlot>();
        for (int i = 0; i < 4; i++) {
            var slot = WeaponSlot;
            // Gives row indices 0, 0, 1, 1 for i = 0..3, so each row holds two slots.
            var rIndex = Mathf.FloorToInt((float) i / 2);

            if (rows.Count <= rIndex) {
                // The first time a row index is seen, it gets a new row: a clone for index 0 and
                // the original row for index 1. Its sibling index then matches its row number.
                rows.Add(rIndex == 1 ? WeaponSlotRow.transform : Instantiate(WeaponSlotRow).transform);
                rows[rIndex].SetSiblingIndex(rIndex);
            }

            rows[rIndex].SetParent(slotParent, false);

            // Every slot but the last is instantiated from the template under its row. At i=3, the
            // template is used as it stands.
            if (i != 3) {
                slot = instantiator.InstantiatePrefabForComponent<FillableSlot>(WeaponSlot, rows[rIndex]);
            }

            slots.Add(slot);

            slot.transform.SetParent(rows[rIndex], false);
            slot.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Instantiate runs BuildSlots and sets the pool on every new instance. creationParent is set
    /// in Create before Claim, so new panels are created under the current focus comp.
    /// </summary>
    public class Factory : IFactory<FocusComp, SelectableCharacterWrapper, FocusPanelCharacter> {
        private IInstantiator instantiator;
        private PoolingService pool;
        private Transform poolRoot;
        private Transform creationParent;

        public Factory(PoolingService pool, IInstantiator instantiator,
            [TORRADORRoot("PoolGameplay_UI_Browser")] Transform poolRoot) {
            this.pool = pool;
            this.instantiator = instantiator;
            this.poolRoot = poolRoot;
        }

        public FocusPanelCharacter Instantiate() {
            var newFocus = instantiator.InstantiatePrefabResourceForComponent<FocusPanelCharacter>("Prefabs/UI/FocusPanelCharacter", creationParent);
            newFocus.BuildSlots();
            newFocus.pool = pool;
            return newFocus;
        }

        public FocusPanelCharacter Create(FocusComp focusComp, SelectableCharacterWrapper param) {
            creationParent = focusComp.transform;
            // Passes Instantiate as the creation callback the pool may use, then detaches the
            // claimed panel from the pool root.
            var panel = pool.Claim(Instantiate, poolRoot, Vector3.zero);
            panel.transform.SetParent(null, false);

            // focusComp must be set before ConfigurePanel, since dives and EndDive use
            // focusComp.SelectionPanel.
            panel.focusComp = focusComp;
            panel.RightSide.SetParent(focusComp.SecondaryFocusAreaRight, false);
            panel.RightSide.SetSiblingIndex(0);
            panel.RightSide.localScale = Vector3.one;

            panel.LeftSide.SetParent(focusComp.SecondaryFocusAreaLeft, false);
            panel.LeftSide.SetSiblingIndex(0);
            panel.LeftSide.localScale = Vector3.one;

            panel.CurrentFocusComp = focusComp;
            panel.ConfigurePanel(param);

            return panel;
        }
    }
}
