using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade.Util.ReleaseBuildService;
using UnityEngine;
using Xunit;
using Zenject;

// Info, focus and depth panels as a release build runs them (no debug tools on the character panel).
public class MenuPanelTests : MenuTest
{
    private class ReleaseBuild : IReleaseBuildService
    {
        public bool IsReleaseBuild { get { return true; } }
    }

    private readonly List<string> errors = new List<string>();

    private DiContainer OpenMenu()
    {
        Application.logMessageReceived += (m, st, t) => { if (t == LogType.Exception || t == LogType.Error) errors.Add(m + st); };
        var bootstrap = MenuBoot.Bootstrap();
        bootstrap.Rebind<IReleaseBuildService>().FromInstance(new ReleaseBuild());
        return MenuBoot.Menu(bootstrap).Container;
    }

    // An info panel's Info button, then its Dismiss button: its modal shows the description, then the dismissal in its place.
    private static void ToggleModal(Component panel, UnityEngine.UI.Button dismiss)
    {
        Press(panel.transform.Find("Info").GetComponent<UnityEngine.UI.Button>());
        var modal = panel.GetComponentsInChildren<Animator>(true).Single((a) => a.GetBool("DescriptionActive"));
        Press(dismiss);
        Assert.True(modal.GetBool("DismissActive") && !modal.GetBool("DescriptionActive"));
    }

    [Fact]
    public void CharacterInfoLevelsUpForCoinsDismissesForTheTierAndDivesIntoWeapons()
    {
        var container = OpenMenu();
        var inventory = container.Resolve<Inventory>();
        var ui = container.Resolve<InventoryUI>();
        var navigation = container.Resolve<PanelNavigationController>();
        string green = inventory.AddCharacter(null, container.Resolve<RenroRiaScriptableDatabase>().GetCharacterBase("hero_green"), 2, 1);
        var character = (SelectableCharacterWrapper)ui.GetWrappedItem(green).Data;
        var panel = (InfoPanelCharacter)container.Resolve<SelectableElementAssetService>().CreateInfoPanel(character, () => { });
        panel.SetActive(true);
        Engine.RunFor(1f);
        Assert.Same(panel, navigation.CurrentPanel);

        var weaponSlot = panel.GetComponentsInChildren<FillableSlot>(true).First((s) => ((UIWeaponSlot)s.LinkedSlot).WeaponType == WeaponType.ability);
        Press(weaponSlot.Button);
        Engine.RunFor(1f);
        var selection = (SelectionPanel)navigation.CurrentPanel;
        Assert.Same(weaponSlot.LinkedSlot, selection.SelectionSlot.LinkedSlot);
        Press(selection.BackButton.Button);
        Engine.RunFor(1f);
        Assert.Same(panel, navigation.CurrentPanel);

        int level = character.Level;
        var stats = character.Stats.ToList();
        int cost = character.LevelCost.Current;
        var levelUp = panel.LevelUpButtonArea.GetComponentInChildren<ConfirmableCurrencyPurchaseButton>();
        inventory.WithdrawCurrency(null, CurrencyType.BasicCurrency, inventory.GetCurrency(CurrencyType.BasicCurrency));
        inventory.DepositCurrency(null, CurrencyType.BasicCurrency, cost - 1);
        Confirm(levelUp);
        Engine.RunFor(1f);
        Assert.Equal(level, character.Level);
        Assert.Equal(cost - 1, inventory.GetCurrency(CurrencyType.BasicCurrency));

        inventory.DepositCurrency(null, CurrencyType.BasicCurrency, 6);
        Confirm(levelUp);
        Engine.RunFor(3f);
        Assert.Equal(level + 1, character.Level);
        Assert.Equal(5, inventory.GetCurrency(CurrencyType.BasicCurrency));
        Assert.True(character.Stats.Zip(stats, (a, b) => a >= b).All((b) => b) && character.Stats.Sum() > stats.Sum());

        ToggleModal(panel, panel.DismissPanelButton);
        var dismiss = panel.dismissConfirmButtonArea.GetComponentInChildren<ConfirmableCurrencyPurchaseButton>();
        Confirm(dismiss);
        Engine.RunFor(2f);
        Assert.Equal(5 + character.StarRating * container.Resolve<GameConstantsScriptable>().DismissalBaseCurrencyPerStarTier, inventory.GetCurrency(CurrencyType.BasicCurrency));
        Assert.Null(ui.GetWrappedItem(green));
        Assert.DoesNotContain(inventory.GetAllCharacters(), (c) => c.ItemInformation.InstanceID == green);
        Assert.NotSame(panel, navigation.CurrentPanel);
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }

    [Fact]
    public void CrystalAndWeaponPanelsShowTheirData()
    {
        var container = OpenMenu();
        var inventory = container.Resolve<Inventory>();
        var database = container.Resolve<RenroRiaScriptableDatabase>();
        var ui = container.Resolve<InventoryUI>();
        var assets = container.Resolve<SelectableElementAssetService>();
        var crystal = (SelectableCrystalWrapper)ui.GetWrappedItem(inventory.AddCrystal(null, database.GetCrystalBase("crystal_common"), false)).Data;
        var chances = crystal.GetTopCrystalChances();

        var info = (InfoPanelCrystal)assets.CreateInfoPanel(crystal, () => { });
        info.SetActive(true);
        Engine.RunFor(1f);
        var shown = info.CrystalChanceComp.transform.parent.Cast<Transform>().ToList();
        Assert.Equal(chances.Count, shown.Count);
        Assert.Equal(chances.Select((c) => Mathf.RoundToInt(c.Chance * 100) + "%"), shown.Select((t) => t.Find("PercentChange").GetComponent<TMPro.TextMeshProUGUI>().text));
        Assert.Equal(chances.Select((c) => c.StarTier.ToString()), shown.Select((t) => t.Find("Text").GetComponent<TMPro.TextMeshProUGUI>().text));
        var tiers = info.GetComponentsInChildren<TierRewardComp>().ToList();
        Assert.InRange(tiers.Count, 1, 3);
        Assert.False(tiers.Last().SpacingElement.activeSelf);

        var weapons = new[] { "blue_blast", "red_sword" }.Select((w) => (SelectableWeaponWrapper)ui.GetWrappedItem(inventory.AddWeapon(null, database.GetWeaponBase(w), 1, 1, true, false)).Data).ToList();
        var categories = weapons.Select((w) =>
        {
            var panel = (InfoPanelWeapon)assets.CreateInfoPanel(w, () => { });
            ToggleModal(panel, panel.dismissModalButton);
            Assert.NotEqual(string.Empty, panel.InfoName.text);
            Assert.Equal("x" + w.Equipment.GetBoardEquipments().Single().Cost, panel.abilityCostText.text);
            return panel.categorySprite.sprite;
        }).ToList();
        Assert.NotNull(categories[0]);
        Assert.NotNull(categories[1]);
        Assert.NotSame(categories[0], categories[1]);

        var selection = container.Resolve<SelectionPanel.Factory>().Create(new SelectionPanelInfo(() => { }, ui.GetCrystalLoadOut(),
            new List<DALRARA.SwitchBlade.Util.Lenses.ILens<ISelectableElement>>() { ui.GetWrappedItem(crystal.InstanceID) }, new EmptySlotProfile() { LocalizedID = "slot_empty_crystal" }, null, null));
        var focus = (FocusPanelCrystal)selection.focusComp.focusInfoPanel;
        var focusChances = focus.CrystalChanceComp.transform.parent.Cast<Transform>().ToList();
        Assert.Equal(System.Math.Min(3, chances.Count), focusChances.Count);
        Assert.Equal(Mathf.RoundToInt(chances[0].Chance * 100) + "%", focusChances[0].Find("PercentChange").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }

    [Fact]
    public void TeamFocusWeaponSlotDivesIntoAWeaponSelectionWhoseSortButtonCyclesTheMetrics()
    {
        var container = OpenMenu();
        var navigation = container.Resolve<PanelNavigationController>();
        var inventory = container.Resolve<Inventory>();
        string green = inventory.AddCharacter(null, container.Resolve<RenroRiaScriptableDatabase>().GetCharacterBase("hero_green"), 1, 1);
        var team = TeamSelection(container);
        Press(team.GetComponentsInChildren<SelectionButton>().Single((b) => b.ReferenceElement.InstanceID == green).Button);
        var focus = (FocusPanelCharacter)team.focusComp.focusInfoPanel;
        var slot = focus.GetComponentsInChildren<FillableSlot>(true).Concat(team.focusComp.GetComponentsInChildren<FillableSlot>(true))
            .First((s) => s.LinkedSlot is UIWeaponSlot w && w.WeaponType == WeaponType.weapon);
        Press(slot.Button);
        Engine.RunFor(1f);
        var weapons = (SelectionPanel)navigation.CurrentPanel;
        Assert.NotSame(team, weapons);
        Assert.Same(slot.LinkedSlot, weapons.SelectionSlot.LinkedSlot);

        var sortText = weapons.SortButton.GetComponentInChildren<TMPro.TextMeshProUGUI>();
        var seen = new List<string>() { sortText.text };
        for (int i = 0; i < 6 && (seen.Count == 1 || seen[seen.Count - 1] != seen[0]); i++)
        {
            Press(weapons.SortButton);
            seen.Add(sortText.text);
        }
        Assert.Equal(seen[0], seen[seen.Count - 1]);
        Assert.True(seen.Count >= 4);
        Assert.Equal(seen.Count - 1, seen.Distinct().Count());

        Press(weapons.BackButton.Button);
        Engine.RunFor(1f);
        Assert.Same(team, navigation.CurrentPanel);
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }
}
