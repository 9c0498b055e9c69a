using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using Xunit;
using Zenject;

public class SelectionSequenceTests : MenuTest
{
    private readonly List<string> errors = new List<string>();

    private DiContainer Crystals(out string ready, out string waiting)
    {
        Application.logMessageReceived += (m, st, t) => { if (t == LogType.Exception || t == LogType.Error) errors.Add(m + st); };
        DiContainer menu = ProgramBoot.ToMenu(DataPath);
        var inventory = menu.Resolve<Inventory>();
        var ui = menu.Resolve<InventoryUI>();
        var crystalBase = menu.Resolve<RenroRiaScriptableDatabase>().GetCrystalBase("crystal_common");
        ready = inventory.AddCrystal(null, crystalBase, true);
        waiting = inventory.AddCrystal(null, crystalBase, false);
        Assert.Null(ui.GetCrystalLoadOut().Element);
        return menu;
    }

    private static List<string> Shown(SelectionPanel panel)
    {
        return panel.GetComponentsInChildren<SelectionButton>().Where((b) => b.ReferenceElement != null).Select((b) => b.ReferenceElement.InstanceID).ToList();
    }

    [Fact]
    public void OpeningAReadyCrystalHoldsTheSlotThroughItsSequenceThenRebuildsTheSelectionWithoutIt()
    {
        DiContainer menu = Crystals(out string ready, out string waiting);
        var panel = CrystalSelection(menu, out NavigableHomePanel home);
        Assert.True(panel.IsFullyActive());
        var button = Shown(panel, ready);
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
        DiContainer menu = Crystals(out string ready, out string waiting);
        var ui = menu.Resolve<InventoryUI>();
        SelectionPanel panel = null;
        panel = menu.Resolve<SelectionPanel.Factory>().Create(new SelectionPanelInfo(() => panel.SetActive(false), ui.GetCrystalLoadOut(),
            new List<ILens<ISelectableElement>>() { ui.GetWrappedItem(ready), ui.GetWrappedItem(waiting) }, new EmptySlotProfile() { LocalizedID = "slot_empty_crystal" }, null,
            menu.Resolve<TutorialRequirementFactory>().Create(descriptor)));
        panel.SetActive(true);
        Vector3 spot = new Vector3(321f, 123f, 0f);
        panel.focusComp.pointyFingerLocation.position = spot;
        System.Func<bool> pointsAtFocus = () => Object.FindObjectsOfType<PointyFinger>().Any((f) => f.Hand.position == spot);
        Engine.RunFor(1f);
        Assert.False(pointsAtFocus());

        Press(Shown(panel, ready).Button);
        Assert.True(Engine.RunUntil(pointsAtFocus, 60));
        Assert.Equal(panel.GetComponent<CanvasCameraDepthHandler>().Layer + 1, Object.FindObjectsOfType<PointyFinger>().Single((f) => f.Hand.position == spot).Canvas.sortingOrder);

        Press(panel.BackButton.Button);
        Assert.True(Engine.RunUntil(() => !pointsAtFocus(), 60));
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }
}
