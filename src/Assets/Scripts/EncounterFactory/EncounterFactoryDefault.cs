/*
 * Builds an ad hoc encounter from the player's current character loadout by turning each filled
 * slot into a combat recipe and wrapping the result in a mutable instance. Both teams get the same
 * recipes and difficulty estimate. The encounter source sends both advance and abort to the menu
 * scene. Any null environment or reward argument is replaced by a resource-loaded environment or a
 * constant fallback.
 */
using System.Collections.Generic;
using Zenject;
using Object = UnityEngine.Object;

public class EncounterFactoryDefault : IFactory<IEncounterEnvironment, IEncounterScripting, FixedRewardsScriptable, LotteryRewardsScriptable, IEncounterInstance> {
    private readonly Inventory inventory;
    private readonly RenroRiaSceneDatabase sceneDatabase;
    private readonly CombatCharacterInstanceRecipe.FactoryFromInventoryCharacter characterRecipeFactoryInventory;
    private readonly CombatCharacterInstanceRecipe.FactoryFromCombatTemplate characterRecipeFactoryCombatTemplate;
    private readonly GameConstantsScriptable gameConstants;
    private readonly TeamDifficultyHelper difficultyHelper;

    [Inject]
    private EncounterFactoryDefault(Inventory inventory, TeamDifficultyHelper difficultyHelper, RenroRiaSceneDatabase sceneDatabase, CombatCharacterInstanceRecipe.FactoryFromInventoryCharacter characterRecipeFactoryInventory, CombatCharacterInstanceRecipe.FactoryFromCombatTemplate characterRecipeFactoryCombatTemplate, GameConstantsScriptable gameConstants) {
        this.inventory = inventory;
        this.sceneDatabase = sceneDatabase;
        this.characterRecipeFactoryInventory = characterRecipeFactoryInventory;
        this.characterRecipeFactoryCombatTemplate = characterRecipeFactoryCombatTemplate;
        this.gameConstants = gameConstants;
        this.difficultyHelper = difficultyHelper;
    }

    /// <summary>
    /// Factory method to create a fully initialized encounter instance that can be passed into the scene flow.
    /// </summary>
    public IEncounterInstance Create(IEncounterEnvironment environment = null, IEncounterScripting encounterScripting = null, FixedRewardsScriptable rewardsFixed = null, LotteryRewardsScriptable rewardsLottery = null) {
        // Every argument may be null, and each null is filled below, so a call with no arguments
        // still yields a populated encounter.
        List<CombatCharacterInstanceRecipe> playersTeam = new List<CombatCharacterInstanceRecipe>();
        IList<Slot> characterLoadOut = inventory.GetCharacterLoadOut();
        foreach (Slot slot in characterLoadOut) {
            // Slots with no item id are skipped, so an empty loadout gives an empty roster rather
            // than an error.
            if (!string.IsNullOrEmpty(slot.SlottedItem)) {
                IInventoryCharacterInstance character = inventory.GetCharacter(slot.SlottedItem);
                // An id that no longer resolves to a character is logged and dropped, which leaves
                // the roster shorter than the count of filled slots.
                if (character == null) {
                    Snitch.LogError("Could not find player character instance for instance id: " + slot.SlottedItem, (Object)null);
                    continue;
                }
                CombatCharacterInstanceRecipe characterRecipe = characterRecipeFactoryInventory.Create(character);
                playersTeam.Add(characterRecipe);
            }
        }

        // The helper takes no arguments and does not use the recipes built above; its single
        // estimate is shared by both teams.
        var playerApproximateDifficulty = difficultyHelper.CalculatePlayersApproximateCurrentLoadoutDifficulty();
        var leftTeam = new EncounterTeam(playerApproximateDifficulty, playersTeam);
        var rightTeam = new EncounterTeam(playerApproximateDifficulty, playersTeam);

        MutableEncounterInstance instance = new MutableEncounterInstance();
        instance.LeftTeam = leftTeam;
        instance.RightTeam = rightTeam;
        // Both the advance and abort targets are the menu scene, so the encounter returns to the
        // menu however it ends.
        instance.EncounterSource = new EncounterSourceAdHoc(sceneDatabase.Menu, sceneDatabase.Menu);

        if (environment != null) {
            instance.EncounterEnvironment = environment;
        } else {
            // The 'as' cast yields null if the asset is missing or is not an
            // EnvironmentScriptable, so the environment can still end up null here.
            instance.EncounterEnvironment = UnityEngine.Resources.Load("ScriptableObjects/Environments/MegacityEnvironment") as EnvironmentScriptable;
        }

        // Fixed and lottery rewards fall back independently, so one may come from the caller and
        // the other from the game constants.
        if (rewardsFixed != null) {
            instance.FixedRewards = rewardsFixed;
        } else {
            instance.FixedRewards = gameConstants.FallbackFixedReward;
        }

        if (rewardsLottery != null) {
            instance.LotteryRewards = rewardsLottery;
        } else {
            instance.LotteryRewards = gameConstants.FallbackLotteryReward;
        }

        return instance;
    }
}
