using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;
using Zenject;

public class CharacterInstanceRecipe
{
  public string InstanceID = string.Empty;
  public ICharacterRepresentation Representation;
  public ICharacterProgress Progress;
  public CharacterEquipment Equipment = new CharacterEquipment(new List<WeaponInstanceRecipe>());

  public class FactoryFromBase : IFactory<ICharacterBase, int, int, CharacterInstanceRecipe>
  {
    private MMMLocalizationHelper localizationHelper;

    public FactoryFromBase(MMMLocalizationHelper localizationHelper)
    {
      this.localizationHelper = localizationHelper;
    }

    public CharacterInstanceRecipe Create(ICharacterBase characterBase, int starTier, int level)
    {
      var recipe = new CharacterInstanceRecipe();
      var name = localizationHelper.GetLocalizedString(characterBase.LocalizedID + "_name", LocalizedTextCategory.content.ToString());
      recipe.Representation = new CharacterRepresentation(name, characterBase);
      recipe.Progress = new CharacterProgress(starTier, level);
      return recipe;
    }
  }

  public class FactoryFromInventoryCharacter : IFactory<IInventoryCharacterInstance, CharacterInstanceRecipe>
  {
    private Inventory inventory;
    private WeaponInstanceRecipe.FactoryFromInventoryWeapon weaponRecipeFactory;

    public FactoryFromInventoryCharacter(Inventory inventory, WeaponInstanceRecipe.FactoryFromInventoryWeapon weaponRecipeFactory)
    {
      this.inventory = inventory;
      this.weaponRecipeFactory = weaponRecipeFactory;
    }

    public CharacterInstanceRecipe Create(IInventoryCharacterInstance inventoryCharacter)
    {
      var recipe = new CharacterInstanceRecipe();
      recipe.InstanceID = inventoryCharacter.ItemInformation.InstanceID;
      recipe.Representation = inventoryCharacter.Representation;
      recipe.Progress = inventoryCharacter.Progress;

      var weapons = new List<WeaponInstanceRecipe>();
      foreach (IWeaponSlot slot in inventoryCharacter.EquippedWeapons)
      {
        IInventoryWeaponInstance weapon = inventory.GetWeapon(slot.SlottedItem);
        if (weapon != null)
        {
          weapons.Add(weaponRecipeFactory.Create(weapon));
        }
      }
      recipe.Equipment = new CharacterEquipment(weapons);
      return recipe;
    }
  }
}

public class CharacterEquipment
{
  private List<WeaponInstanceRecipe> equippedWeapons;

  public CharacterEquipment(List<WeaponInstanceRecipe> equippedWeapons)
  {
    this.equippedWeapons = equippedWeapons;
  }

  public IList<WeaponInstanceRecipe> EquippedWeapons => equippedWeapons;
}

public class CharacterRepresentation : ICharacterRepresentation
{
  public CharacterRepresentation(string localizedName, ICharacterBase characterBase)
  {
    LocalizedName = localizedName;
    CharacterBase = characterBase;
  }

  public string LocalizedName { get; private set; }
  public ICharacterBase CharacterBase { get; private set; }
}

public class CharacterProgress : ICharacterProgress
{
  public CharacterProgress(int starTier = 1, int level = 1, int xp = 0)
  {
    StarTier = new ObservableStruct<int>(starTier);
    Level = new ObservableStruct<int>(level);
    XP = new ObservableStruct<int>(xp);
  }

  public IObservableValue<int> StarTier { get; private set; }
  public IObservableValue<int> Level { get; private set; }
  public IObservableValue<int> XP { get; private set; }
}

public class CharacterInstanceRecipeFactoryInstaller : Installer<CharacterInstanceRecipeFactoryInstaller>
{
  public override void InstallBindings()
  {
    Container.Bind<CharacterInstanceRecipe.FactoryFromBase>().AsSingle();
    Container.Bind<CharacterInstanceRecipe.FactoryFromInventoryCharacter>().AsSingle();
  }
}
