using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using Xunit;
using Zenject;

public class SelectionSequenceTests : MenuTest
{
    private readonly List<string> errors = new List<string>();

    private SelectionPanel CrystalSelection(out DiContainer menu, out string ready, out string waiting, BaseTutorialRequirementDescriptor tutorial = null)
    {
        Application.logMessageReceived += (m, st, t) => { if (t == LogType.Exception || t == LogType.Error) errors.Add(m + st); };
        menu = ProgramBoot.ToMenu(DataPath);
        var inventory = menu.Resolve<Inventory>();
        var ui = menu.Resolve<InventoryUI>();
        var crystalBase = menu.Resolve<RenroRiaScriptableDatabase>().GetCrystalBase("crystal_common");
        ready = inventory.AddCrystal(null, crystalBase, true);
        waiting = inventory.AddCrystal(null, crystalBase, false);
        Assert.Null(ui.GetCrystalLoadOut().Element);
        return menu.Resolve<SelectionPanel.Factory>().Create(new SelectionPanelInfo(() => { }, ui.GetCrystalLoadOut(),
            new List<ILens<ISelectableElement>>() { ui.GetWrappedItem(ready), ui.GetWrappedItem(waiting) }, new EmptySlotProfile() { LocalizedID = "slot_empty_crystal" }, null,
            tutorial == null ? null : menu.Resolve<TutorialRequirementFactory>().Create(tutorial)));
    }

    private static List<string> Shown(SelectionPanel panel)
    {
        return panel.GetComponentsInChildren<SelectionButton>().Where((b) => b.ReferenceElement != null).Select((b) => b.ReferenceElement.InstanceID).ToList();
    }

    [Fact]
    public void OpeningAReadyCrystalHoldsTheSlotThroughItsSequenceThenRebuildsTheSelectionWithoutIt()
    {
        var panel = CrystalSelection(out DiContainer menu, out string ready, out string waiting);
        panel.SetActive(true);
        Engine.RunFor(1f);
        Assert.True(panel.IsFullyActive());
        var button = panel.GetComponentsInChildren<SelectionButton>().Single((b) => b.ReferenceElement != null && b.ReferenceElement.InstanceID == ready);
        Assert.NotNull(button.ReferenceElement.GetMainFocusButtonOverride());
        Press(button.Button);
        Assert.Equal(ready, panel.focusComp.CachedFocus.Data.InstanceID);
        Assert.Equal("OPEN", panel.focusComp.FocusSelectMainButton.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);

        Press(panel.focusComp.FocusSelectMainButton);
        Assert.Null(menu.Resolve<Inventory>().GetCrystal(ready));
        Assert.True(panel.SelectionSlot.IsHolding);
        Engine.Step();
        Assert.False(panel.IsFullyActive());
        UnlockPanel unlock = null;
        Assert.True(Engine.RunUntil(() => (unlock = Object.FindObjectOfType<UnlockPanel>()) != null && unlock.IsFullyActive(), 120));
        Assert.True(panel.SelectionSlot.IsHolding);
        Assert.Contains(ready, Shown(panel));
        Press(unlock);
        Assert.True(Engine.RunUntil(() => !panel.SelectionSlot.IsHolding, 1800));
        Assert.Equal(new List<string>() { waiting }, Shown(panel));
        Assert.True(Engine.RunUntil(() => panel.IsFullyActive(), 60));
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }

    [Fact]
    public void TheOpenCrystalTutorialPointsAtTheFocusButtonOnceTheFocusCompIsActiveAndStopsWhenItCloses()
    {
        var descriptor = ScriptableObject.CreateInstance<TutorialRequirementOpenCrystalDescriptor>();
        descriptor.CrystalBase = Resources.Load<CrystalBaseScriptable>("ScriptableObjects/Inventory/Crystals/crystal_common");
        var panel = CrystalSelection(out DiContainer menu, out string ready, out string waiting, descriptor);
        panel.SetActive(true);
        Vector3 spot = new Vector3(321f, 123f, 0f);
        panel.focusComp.pointyFingerLocation.position = spot;
        System.Func<bool> pointsAtFocus = () => Object.FindObjectsOfType<PointyFinger>().Any((f) => f.Hand.position == spot);
        Engine.RunFor(1f);
        Assert.False(pointsAtFocus());

        panel.FocusOnElement(menu.Resolve<InventoryUI>().GetWrappedItem(ready));
        Assert.True(Engine.RunUntil(pointsAtFocus, 60));
        Assert.Equal(panel.GetComponent<CanvasCameraDepthHandler>().Layer + 1, Object.FindObjectsOfType<PointyFinger>().Single((f) => f.Hand.position == spot).Canvas.sortingOrder);

        panel.CloseFocusPanel();
        Assert.True(Engine.RunUntil(() => !pointsAtFocus(), 60));
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }
}
