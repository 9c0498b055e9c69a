using System.Collections.Generic;
using System.Linq;
using Zenject;

public class EncounterFactoryWorldMap : IFactory<MMMMapZone, MMMMapNodeEncounter, GalaxyProgress, IEncounterInstance> {
    private readonly Inventory inventory;
    private readonly RenroRiaSceneDatabase sceneDatabase;
    private readonly MMMGalaxyMapDatabase galaxyDatabase;
    private readonly CombatCharacterInstanceRecipe.FactoryFromInventoryCharacter characterRecipeFactoryInventory;
    private readonly CombatCharacterInstanceRecipe.FactoryFromCombatTemplate characterRecipeFactoryCombatTemplate;
    private readonly NodeRewardGenerator nodeRewardGenerator;
    private readonly TeamDifficultyHelper difficultyHelper;

    [Inject]
    private EncounterFactoryWorldMap(Inventory inventory, TeamDifficultyHelper difficultyHelper, RenroRiaSceneDatabase sceneDatabase, MMMGalaxyMapDatabase galaxyDatabase, CombatCharacterInstanceRecipe.FactoryFromInventoryCharacter characterRecipeFactoryInventory, CombatCharacterInstanceRecipe.FactoryFromCombatTemplate characterRecipeFactoryCombatTemplate, NodeRewardGenerator nodeRewardGenerator) {
        this.inventory = inventory;
        this.difficultyHelper = difficultyHelper;
        this.sceneDatabase = sceneDatabase;
        this.galaxyDatabase = galaxyDatabase;
        this.characterRecipeFactoryInventory = characterRecipeFactoryInventory;
        this.characterRecipeFactoryCombatTemplate = characterRecipeFactoryCombatTemplate;
        this.nodeRewardGenerator = nodeRewardGenerator;
    }

    public IEncounterInstance Create(MMMMapZone zone, MMMMapNodeEncounter node, GalaxyProgress galaxyProgress) {
        WorldMapNodeEncounterScriptable encounterData = node.EncounterData;

        List<CombatCharacterInstanceRecipe> playersTeam = new List<CombatCharacterInstanceRecipe>();
        foreach (IInventoryCharacterInstance character in inventory.GetEquippedCharacters()) {
            playersTeam.Add(characterRecipeFactoryInventory.Create(character));
        }

        List<CombatCharacterInstanceRecipe> enemyTeam = new List<CombatCharacterInstanceRecipe>();
        foreach (CombatCharacterInstanceTemplateScriptable enemy in encounterData.EnemyInstances) {
            enemyTeam.Add(characterRecipeFactoryCombatTemplate.Create(encounterData.DifficultyLevel, enemy));
        }

        bool beatenBefore = node.State == WorldMapNodeState.Complete;
        RewardInformation rewards = nodeRewardGenerator.GenerateRewardInformation(zone.ZoneData, encounterData, !beatenBefore);
        GameMode gameMode = galaxyDatabase.LiveGalaxies.Any(galaxy => galaxy.GalaxyId == galaxyProgress.GalaxyId) ? GameMode.WorldMapEvent : GameMode.WorldMapStory;

        MutableEncounterInstance instance = new MutableEncounterInstance();
        instance.LeftTeam = new EncounterTeam(difficultyHelper.CalculatePlayersApproximateCurrentLoadoutDifficulty(), playersTeam);
        instance.RightTeam = new EncounterTeam(encounterData.DifficultyLevel, enemyTeam);
        instance.EncounterSource = new WorldMapEncounterSource(gameMode, galaxyProgress.GalaxyId, zone.Id, node.Id, sceneDatabase.Map, sceneDatabase.Map);
        instance.HasBeatenBefore = beatenBefore;
        instance.EncounterEnvironment = zone.ZoneData.ZoneEnvironment;
        instance.EncounterScripting = encounterData.EncounterScriptingScriptable;
        instance.DialogInformation = new EncounterDialogInformation(encounterData.StartCombatDialogId, encounterData.WinCombatDialogId);
        instance.FixedRewards = rewards.fixedReward;
        instance.LotteryRewards = rewards.lotteryReward;
        return instance;
    }
}
