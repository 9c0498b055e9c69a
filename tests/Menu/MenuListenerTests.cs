using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

public class MenuListenerTests : MenuTest
{
    [Fact]
    public void SelectionButtonsColourAndCountTheirTierDarkenOnceEquippedAndTheSlotsHighResInfoSortsAboveItsLayer()
    {
        DiContainer menu = Menu();
        var inventory = menu.Resolve<Inventory>();
        var colours = menu.Resolve<GameConstantsScriptable>().ColourTable;
        string green = inventory.AddCharacter(null, menu.Resolve<RenroRiaScriptableDatabase>().GetCharacterBase("hero_green"), 1, 2);
        var panel = TeamSelection(menu);

        var buttons = panel.GetComponentsInChildren<SelectionButton>().Where((b) => b.ReferenceElement != null).ToList();
        var hero = buttons.Single((b) => b.ReferenceElement.InstanceID == green);
        Assert.Contains(buttons, (b) => b.ReferenceElement.StarRating != 2);
        foreach (var b in buttons)
        {
            int tier = b.ReferenceElement.StarRating;
            Assert.Equal(colours.GetTierColour(tier), b.transform.Find("Frame").GetComponent<Image>().color);
            Assert.Equal(colours.GetTierColour(tier), b.transform.Find("Badge").GetComponent<Image>().color);
            Assert.Equal(tier.ToString(), b.transform.Find("Tier").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Equal(tier, b.transform.Find("Stars/Row").childCount);
        }

        var equipped = buttons.First((b) => b.ReferenceElement.InUse);
        Press(equipped.Button);
        Press(panel.focusComp.FocusSelectMainButton);
        Assert.False(equipped.ReferenceElement.InUse);
        Press(hero.Button);
        Press(panel.focusComp.FocusSelectMainButton);
        Engine.RunFor(0.5f);
        Assert.True(hero.ReferenceElement.InUse);
        var tierColour = colours.GetTierColour(hero.ReferenceElement.StarRating);
        var darkened = new Color(tierColour.r * 0.7f, tierColour.g * 0.7f, tierColour.b * 0.7f, tierColour.a);
        Assert.Equal(darkened, hero.transform.Find("Frame").GetComponent<Image>().color);
        Assert.Equal(darkened, hero.transform.Find("Badge").GetComponent<Image>().color);

        var depth = panel.SelectionSlot.GetComponentInChildren<ManagerArtDepthController>();
        Assert.Equal(panel.GetComponent<CanvasCameraDepthHandler>().Layer + 1, depth.GetComponent<Canvas>().sortingOrder);
    }

    [Fact]
    public void WeaponSlotsShowTheirSubcategoryOnATintedBackgroundAndWeaponInfosTheTileOfTheirDamage()
    {
        DiContainer menu = Menu();
        var inventory = menu.Resolve<Inventory>();
        var ui = menu.Resolve<InventoryUI>();
        var database = menu.Resolve<RenroRiaScriptableDatabase>();
        var assets = menu.Resolve<SelectableElementAssetService>();
        var hero = (SelectableCharacterWrapper)ui.GetWrappedItem(inventory.AddCharacter(null, database.GetCharacterBase("hero_blue"), 1, 1)).Data;
        var panel = (InfoPanelCharacter)assets.CreateInfoPanel(hero, () => { });
        panel.SetActive(true);
        Engine.RunFor(1f);

        var slots = panel.GetComponentsInChildren<WeaponSubcategoryListener>().Select((l) => l.transform).ToList();
        Assert.Equal(new[] { "SlotMain", "SlotMain", "SlotDisabled", "SlotDisabled" }, slots.Select((t) => t.GetComponent<Image>().sprite.name));
        Assert.Equal(new[] { "SlotAbility", "SlotWeapon" }, slots.Take(2).Select((t) => t.Find("Icon").GetComponent<Image>().sprite.name));
        Assert.Equal(new[] { false, true, false, false }, slots.Select((t) => t.Find("Icon").gameObject.activeSelf));
        float hue, saturation, value;
        Color.RGBToHSV(menu.Resolve<GameConstantsScriptable>().ColourTable.GetDamageColour(DamageType.Red), out hue, out saturation, out value);
        Assert.Equal(Color.HSVToRGB(hue, 0.5f, value), slots[1].GetComponent<Image>().color);
        Assert.Equal(Color.white, slots[2].GetComponent<Image>().color);

        var tiles = new[] { "blue_blast", "red_sword" }.Select((w) => ((InfoPanelWeapon)assets.CreateInfoPanel(
            ui.GetWrappedItem(inventory.AddWeapon(null, database.GetWeaponBase(w), 1, 1, true, false)).Data, () => { })).tileSprite.sprite.name);
        Assert.Equal(new[] { "TileBlue", "TileRed" }, tiles);
    }

    [Fact]
    public void TheCrystalAvatarWearsItsOverrideMaterialTintedByItsColourRamp()
    {
        DiContainer menu = Menu();
        var database = menu.Resolve<RenroRiaScriptableDatabase>();
        var crystal = menu.Resolve<InventoryUI>().GetWrappedItem(menu.Resolve<Inventory>().AddCrystal(null, database.GetCrystalBase("crystal_common"), false)).Data;
        var area = new GameObject("Area", typeof(RectTransform));
        menu.Resolve<SelectableElementAssetService>().CreateAvatar(crystal, (RectTransform)area.transform, null, true);
        Engine.RunFor(0.5f);

        var renderer = area.GetComponentInChildren<CrystalComp>().GetComponent<MeshRenderer>();
        Assert.Equal("CrystalMaterial", renderer.sharedMaterial.name);
        Assert.True(renderer.sharedMaterial.HasProperty("_ramp"));
    }
}
