using System.Linq;
using Xunit;

public class ItemTests : EngineTest
{
    [Fact]
    public void AddDeleteEquipAndCountNewItems()
    {
        var container = PlayerDataBoot.Start();
        var inventory = container.Resolve<Inventory>();
        var database = container.Resolve<RenroRiaScriptableDatabase>();
        string blue = inventory.GetAllCharacters()[0].ItemInformation.InstanceID;
        string red = inventory.AddCharacter(null, database.GetCharacterBase("hero_red"), 1, 1);
        inventory.EquipCharacter(1, red);

        string legend = inventory.AddCharacter(null, database.GetCharacterBase("hero_legend"), 4, 5);
        string sword = inventory.AddWeapon(null, database.GetWeaponBase("red_sword"), 1, 2, true, false);
        string crystal = inventory.AddCrystal(null, database.GetCrystalBase("crystal_common"), false);
        Assert.Equal(3, inventory.GetNewCharacterCount());
        Assert.Equal(1, inventory.GetNewWeaponCount());
        Assert.Equal(2, inventory.GetNewCrystalCount());
        inventory.FlagCharacterAsOld(legend);
        inventory.FlagWeaponAsOld(sword);
        Assert.Equal(2, inventory.GetNewCharacterCount());
        Assert.Equal(0, inventory.GetNewWeaponCount());

        inventory.EquipCharacter(2, legend);
        inventory.EquipCharacter(0, red);
        Assert.Equal(new[] { red, blue, legend }, inventory.GetCharacterLoadOut().Select((s) => s.SlottedItem));

        Assert.False(inventory.EquipWeapon(blue, 0, sword));
        Assert.True(inventory.EquipWeapon(blue, 1, sword));
        Assert.True(inventory.EquipWeapon(red, 0, sword));
        Assert.Equal(string.Empty, inventory.GetCharacter(blue).EquippedWeapons[1].SlottedItem);
        Assert.Equal(red, inventory.GetWeapon(sword).WeaponInformation.Owner);
        Assert.True(inventory.IsWeaponEquipped(sword));

        Assert.True(inventory.DeleteWeapon(sword));
        Assert.Equal(string.Empty, inventory.GetCharacter(red).EquippedWeapons[0].SlottedItem);
        Assert.True(inventory.DeleteCharacter(legend));
        Assert.False(inventory.IsCharacterEquipped(legend));
        Assert.Equal(2, inventory.GetNumEquippedCharacters());
        Assert.True(inventory.DeleteCrystal(crystal));
        Assert.False(inventory.IsExistingInstance(crystal));
        Assert.False(inventory.DeleteCharacter(legend));
    }

    [Fact]
    public void FullInventoriesRefuseMore()
    {
        var container = PlayerDataBoot.Start();
        var inventory = container.Resolve<Inventory>();
        var database = container.Resolve<RenroRiaScriptableDatabase>();
        var constants = container.Resolve<GameConstantsScriptable>();

        while (inventory.GetAllCharacters().Count < constants.CollectionCountLimit)
        {
            Assert.NotNull(inventory.AddCharacter(null, database.GetCharacterBase("hero_red"), 1, 1));
        }
        for (int i = 0; i < constants.CrystalCountLimit; i++)
        {
            inventory.AddCrystal(null, database.GetCrystalBase("crystal_common"), false);
        }

        Assert.True(inventory.IsCharacterInventoryFull());
        Assert.Null(inventory.AddCharacter(null, database.GetCharacterBase("hero_red"), 1, 1));
        Assert.True(inventory.IsCrystalInventoryFull());
        Assert.Null(inventory.AddCrystal(null, database.GetCrystalBase("crystal_common"), true));
        Assert.False(inventory.IsWeaponInventoryFull());
    }
}
