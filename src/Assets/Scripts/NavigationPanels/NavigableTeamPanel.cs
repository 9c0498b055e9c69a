/*
 * Team screen whose slots mirror the inventory's character loadout by index. Clicking a slot dives
 * into a selection panel, which stays cached until EndDive releases it. On activation, empty slots
 * appear at once, filled ones animate in one by one in random order, and during a tutorial step
 * that asks for more equipped characters, just enough empty slots get a highlight. Inactivation
 * stops the animation, clears highlights and deactivates the slots.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NavigableTeamPanel : NavigablePanel, IEmptySlotProvider
{
    public List<FillableSlot> allSlots;
    public LayoutGroup MainPanelMargins;

    [SwitchBladeInject]
    private SelectionPanel.Factory selectionPanelFactory;
    [SwitchBladeInject]
    private InventoryUI inventoryUI;
    [SwitchBladeInject]
    private SelectionSortingByLevel sortByLevel;
    [SwitchBladeInject]
    private SelectionSortingByEquipped byEquipped;

    private IDepthPanel mySelectionPanel;
    public EmptySlotProfile emptySlotProfile;

    private Coroutine characterInRoutine;

    [SwitchBladeInject]
    private TutorialTracker tutorialTracker;

    private ObservableStruct<bool> currentHighlight;

    [SwitchBladeInject]
    private Inventory inventory;

    protected override void Initialized()
    {
        MainPanelMargins.padding.top = Mathf.RoundToInt(UserInterfaceConstants.GameHUDTopMargin);
        MainPanelMargins.padding.bottom = Mathf.RoundToInt(
            UserInterfaceConstants.NavOverlayWholeMargin);
        ConfigureFillableSlots();
    }

    void ConfigureFillableSlots()
    {
        IList<IUISlot> loadout = inventoryUI.GetCharacterLoadOut();
        for (int i = 0; i < allSlots.Count; i++)
        {
            FillableSlot slot = allSlots[i];
            // Slot i links to loadout entry i, so the loadout needs at least as many entries as
            // allSlots.
            slot.LinkedSlot = loadout[i];
            // slot is declared inside the loop, so each listener captures its own slot.
            slot.Button.onClick.AddListener(() => StartDive(slot.LinkedSlot));
        }
    }

    public string panelLocalizedId { get { return "Team"; } }

    public EmptySlotProfile EmptySlotProfile {  get { return emptySlotProfile; } }

    public void StartDive(IUISlot toSlot)
    {
        SetDive(true);

        // The panel is built only if none exists, so toSlot matters only on the first dive after
        // EndDive. The breadcrumb list takes only the last listener, and sorting is by equipped
        // state, then level.
        if (mySelectionPanel == null)
        {
            mySelectionPanel = selectionPanelFactory.Create(new SelectionPanelInfo(
                    EndDive, toSlot, inventoryUI.GetAllCharacters(), emptySlotProfile,
                    new List<BreadcrumbListener>() { BreadcrumbListeners[BreadcrumbListeners.Count - 1] },
                    GetTutorialReq(),
                    new List<ISelectionSortingMetric>() { byEquipped, sortByLevel }
                ));
        }

        mySelectionPanel.SetActive(true);
    }

    public TutorialRequirement GetTutorialReq()
    {
        if (tutorialTracker.ActivePhase.Current != null)
        {
            IList<TutorialRequirement> requirements = tutorialTracker.ActivePhase.Current.AllRequirements;
            foreach (TutorialRequirement requirement in requirements)
            {
                // Only the exact type matches, not subclasses, and the first match is returned.
                if (requirement.GetType() == typeof(TutorialRequirementEquipNumCharacters))
                {
                    return requirement;
                }
            }
        }

        return null;
    }

    public void EndDive()
    {
        SetDive(false);

        mySelectionPanel.SetActive(false);
        // Setting the panel to null makes the next dive build a fresh panel for the clicked slot.
        mySelectionPanel = null;
    }

    public override void BeforeActivation()
    {
        base.BeforeActivation();

        foreach (FillableSlot slot in allSlots)
        {
            // Empty slots show immediately; filled slots wait for CharacterInAnimation.
            if (slot.IsEmpty)
            {
                slot.Active = true;
            }
        }
    }

    public override void AfterActivation()
    {
        base.AfterActivation();

        characterInRoutine = StartCoroutine(CharacterInAnimation());
        UpdateHighlight();
    }

    IEnumerator CharacterInAnimation()
    {
        List<int> toSet = new List<int>();
        for (int i = 0; i < allSlots.Count; i++)
        {
            if (!allSlots[i].IsEmpty)
            {
                toSet.Add(i);
            }
        }

        // Filled indices are drawn at random without repeats: with filled slots 0, 2 and 3, the
        // draws might queue 2, 0, 3.
        Queue<int> orderedIn = new Queue<int>();
        while (toSet.Count > 0)
        {
            int randomInt = toSet[Random.Range(0, toSet.Count)];
            toSet.Remove(randomInt);

            orderedIn.Enqueue(randomInt);
        }

        while (orderedIn.Count > 0)
        {
            int next = orderedIn.Dequeue();

            allSlots[next].Active = true;

            // Each slot waits until it is fully loaded, then 0.1 seconds pass before the next one.
            while (!allSlots[next].IsFullyLoaded)
            {
                yield return null;
            }

            yield return new WaitForSeconds(0.1f);
        }

        characterInRoutine = null;
    }

    public override void BeforeInactivation()
    {
        base.BeforeInactivation();

        if (characterInRoutine != null)
        {
            StopCoroutine(characterInRoutine);
            characterInRoutine = null;
        }

        foreach (FillableSlot slot in allSlots)
        {
            slot.ConfigureHighlight(null);
        }
    }

    public override void AfterInactivation()
    {
        foreach (FillableSlot slot in allSlots)
        {
            slot.Active = false;
        }

        base.AfterInactivation();
    }

    private void UpdateHighlight()
    {
        bool isActive = tutorialTracker.ActivePhase.Current != null;

        if (isActive)
        {
            TutorialBegEquipNumCharacters equipCharacters
                = tutorialTracker.GetActiveBeg<TutorialBegEquipNumCharacters>();
            int numEquipped = inventory.GetEquippedCharacters().Count;

            // Highlights go to empty slots in index order until equipped plus highlighted reaches
            // the target. Example: target 3, one equipped, empty slots 1, 2 and 4: slots 1 and 2
            // are highlighted, and slot 4 is not.
            if (equipCharacters != null && equipCharacters.NumberOfCharactersToEquip > numEquipped)
            {
                // All chosen slots share one observable that stays true.
                ObservableStruct<bool> highlightEquip = new ObservableStruct<bool>(true);
                int highlightsSet = 0;

                for (int i = 0; i < allSlots.Count; i++)
                {
                    FillableSlot curSlot = allSlots[i];
                    if (curSlot.LinkedSlot.Element == null
                        && numEquipped + highlightsSet < equipCharacters.NumberOfCharactersToEquip)
                    {
                        highlightsSet++;
                        curSlot.ConfigureHighlight(highlightEquip);
                    }
                }
            }
            else
            {
                foreach (FillableSlot slot in allSlots)
                {
                    slot.ConfigureHighlight(null);
                }
            }
        }
        else
        {
            foreach (FillableSlot slot in allSlots)
            {
                slot.ConfigureHighlight(null);
            }
        }
    }
}
