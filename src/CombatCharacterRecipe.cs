/*
 * Builds combat character recipes, each a character recipe paired with an optional AI, from three
 * sources. The template factory maps a difficulty rating to levels and tiers, applies the
 * template's archetype offsets and equips the template's weapons. The inventory factory wraps an
 * inventory character. The guest factory equips the character's own slot weapons. The installer
 * binds all three factories as singletons.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using UnityEngine;
using Zenject;

/// <summary>
/// Only the combat-template path supplies an AI; the inventory and guest paths pass null.
/// </summary>
public class CombatCharacterInstanceRecipe
{
  public CombatCharacterInstanceRecipe(CharacterInstanceRecipe characterRecipe, ICombatCharacterAI combatAI = null)
  {
    CharacterRecipe = characterRecipe;
    CombatAI = combatAI;
  }

  public ICombatCharacterAI CombatAI;
  /// <summary>
  /// The initializer runs before the constructor body, which replaces it with the argument, so
  /// passing null leaves this null.
  /// </summary>
  public CharacterInstanceRecipe CharacterRecipe = new CharacterInstanceRecipe();

  #region Factories

  /// <summary>
  /// Zenject resolves its dependencies through the constructor.
  /// </summary>
  public class FactoryFromCombatTemplate : IFactory<float, ICombatInstanceTemplate, CombatCharacterInstanceRecipe>
  {
    private CharacterStats.Factory characterStatsFactory;
    private Inventory inventory;
    private CharacterInstanceRecipe.FactoryFromBase characterInstanceRecipeFactory;
    private WeaponInstanceRecipe.FactoryFromBase weaponInstanceRecipeFactory;
    private GameConstantsScriptable gameConstants;

    public FactoryFromCombatTemplate(CharacterStats.Factory characterStatsFactory,
      WeaponInstanceRecipe.FactoryFromBase weaponInstanceRecipeFactory,
      Inventory inventory, 
      CharacterInstanceRecipe.FactoryFromBase characterInstanceRecipeFactory,
      GameConstantsScriptable gameConstants)
    {
      this.characterStatsFactory = characterStatsFactory;
      this.inventory = inventory;
      this.characterInstanceRecipeFactory = characterInstanceRecipeFactory;
      this.weaponInstanceRecipeFactory = weaponInstanceRecipeFactory;
      this.gameConstants = gameConstants;
    }

    public CombatCharacterInstanceRecipe Create(float difficultyRating, ICombatInstanceTemplate combatInstanceTemplate)
    {
      // The one difficulty rating drives every scaled value: character level and star tier, weapon
      // level and star tier, and the AI multiplier.
      int level = gameConstants.GetCharacterLevelForDifficultyRating(difficultyRating);
      int starTier = gameConstants.GetCharacterStarTierForDifficultyRating(difficultyRating);
      int weaponLevel = gameConstants.GetWeaponLevelForDifficultyRating(difficultyRating);
      int weaponStarTier = gameConstants.GetWeaponStarTierForDifficultyRating(difficultyRating);
      float matchAIMultiplier = gameConstants.GetMatchAIMultiplier(difficultyRating);

      // Archetype offsets may be negative; each result is clamped to at least 1. Example: level 3
      // with offset −5 gives Max(1, −2) = 1.
      int modifiedCharacterLevel = Mathf.Max(1, level + combatInstanceTemplate.CharacterArchtype.CharacterLevelOffset);
      int modifiedCharacterStarTier = Mathf.Max(1, starTier + combatInstanceTemplate.CharacterArchtype.CharacterStarTierOffset);
      int modifiedWeaponLevel = Mathf.Max(1, weaponLevel + combatInstanceTemplate.CharacterArchtype.WeaponLevelOffset);
      int modifiedWeaponStarTier = Mathf.Max(1, weaponStarTier + combatInstanceTemplate.CharacterArchtype.WeaponStarTierOffset);

      // The recipe factory takes star tier before level.
      CharacterInstanceRecipe characterRecipe =
        characterInstanceRecipeFactory.Create(combatInstanceTemplate.CharacterBase, modifiedCharacterStarTier,
          modifiedCharacterLevel);
      // The AI combines the template's match AI, colour preference and mayhem AI with the
      // difficulty-based multiplier.
      var combatAi = new MutableCombatCharacterAIInstance(combatInstanceTemplate.CombatMatchAI,
        combatInstanceTemplate.CharacterColourPreference, combatInstanceTemplate.CharacterMayhemAI,
        matchAIMultiplier);
      CombatCharacterInstanceRecipe combatCharacterRecipe = new CombatCharacterInstanceRecipe(characterRecipe, combatAi);

      // Every weapon in the loadout gets the same clamped weapon star tier and level.
      List<WeaponInstanceRecipe> weaponRecipes = new List<WeaponInstanceRecipe>();
      foreach (IWeaponBase weaponBase in combatInstanceTemplate.WeaponLoadout)
      {
        WeaponInstanceRecipe weaponRecipe = weaponInstanceRecipeFactory.Create(
          weaponBase,
          modifiedWeaponStarTier, 
          modifiedWeaponLevel);
        weaponRecipes.Add(weaponRecipe);
      }

      // Replaces the recipe's Equipment after the character recipe is created, so any equipment
      // set during creation is discarded.
      combatCharacterRecipe.CharacterRecipe.Equipment = new CharacterEquipment(weaponRecipes);
      return combatCharacterRecipe;
    }
  }
  #endregion

  #region DFC

  /// <summary>
  /// Delegates entirely to the inventory recipe factory, keeping that recipe's equipment and
  /// attaching no AI.
  /// </summary>
  public class FactoryFromInventoryCharacter : IFactory<IInventoryCharacterInstance, CombatCharacterInstanceRecipe>
  {
    private CharacterInstanceRecipe.FactoryFromInventoryCharacter characterInstanceRecipeFactory;

    public FactoryFromInventoryCharacter(
      CharacterInstanceRecipe.FactoryFromInventoryCharacter characterInstanceRecipeFactory)
    {
      this.characterInstanceRecipeFactory = characterInstanceRecipeFactory;
    }

    public CombatCharacterInstanceRecipe Create(IInventoryCharacterInstance inventoryCharacter)
    {
      CharacterInstanceRecipe characterRecipe =
        characterInstanceRecipeFactory.Create(inventoryCharacter);
      return new CombatCharacterInstanceRecipe(characterRecipe, null);
    }
  }

  /// <summary>
  /// Builds at the guest's own star tier and level with no AI, and equips weapons from the
  /// character base's slot templates.
  /// </summary>
  public class FactoryFromPlayerGuestCharacter : IFactory<ICharacterBaseTierLevel, CombatCharacterInstanceRecipe>
  {
    private CharacterStats.Factory characterStatsFactory;
    private CharacterInstanceRecipe.FactoryFromBase characterInstanceRecipeFactory;
    private WeaponInstanceRecipe.FactoryFromBase weaponInstanceRecipeFactory;

    public FactoryFromPlayerGuestCharacter(
      CharacterStats.Factory characterStatsFactory,
      CharacterInstanceRecipe.FactoryFromBase characterInstanceRecipeFactory,
      WeaponInstanceRecipe.FactoryFromBase weaponInstanceRecipeFactory)
    {
      this.characterStatsFactory = characterStatsFactory;
      this.characterInstanceRecipeFactory = characterInstanceRecipeFactory;
      this.weaponInstanceRecipeFactory = weaponInstanceRecipeFactory;
    }

    public CombatCharacterInstanceRecipe Create(ICharacterBaseTierLevel charBaseTierLevel)
    {
      CharacterInstanceRecipe characterRecipe =
        characterInstanceRecipeFactory.Create(charBaseTierLevel.CharacterBase, charBaseTierLevel.StarTier, charBaseTierLevel.Level);
      CombatCharacterInstanceRecipe combatCharacterRecipe = new CombatCharacterInstanceRecipe(characterRecipe, null);

      List<WeaponInstanceRecipe> weaponRecipes = new List<WeaponInstanceRecipe>();
      // Each slot's template supplies its own star tier and level rather than values derived from
      // the character.
      foreach (IWeaponSlotInformation weapon in charBaseTierLevel.CharacterBase.WeaponSlotInformation)
      {
        IWeaponTemplate weaponTemplate = weapon.WeaponTemplate;
        // Slots whose template has no weapon base are skipped, so the equipment list can be
        // shorter than the slot count.
        if (weaponTemplate.weaponBase != null)
        {
          WeaponInstanceRecipe weaponRecipe = weaponInstanceRecipeFactory.Create(weaponTemplate.weaponBase, weaponTemplate.StarTier, weaponTemplate.Level);
          weaponRecipes.Add(weaponRecipe);
        }
      }
      combatCharacterRecipe.CharacterRecipe.Equipment = new CharacterEquipment(weaponRecipes);
      return combatCharacterRecipe;
    }
  }
  #endregion  
}

/// <summary>
/// AsSingle means each factory is created once per container and shared by everything that injects
/// it.
/// </summary>
public class CombatCharacterInstanceRecipeFactoryInstaller : Installer<CombatCharacterInstanceRecipeFactoryInstaller>
{
  public override void InstallBindings()
  {
    Container.Bind<CombatCharacterInstanceRecipe.FactoryFromCombatTemplate>().AsSingle();
    Container.Bind<CombatCharacterInstanceRecipe.FactoryFromInventoryCharacter>().AsSingle();
    Container.Bind<CombatCharacterInstanceRecipe.FactoryFromPlayerGuestCharacter>().AsSingle();
  }
}
