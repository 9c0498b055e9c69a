using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class EncounterFactoryQuickPlay : IFactory<QuickPlayEncounterConfig, IEncounterInstance> {
    private readonly Inventory inventory;
    private readonly RenroRiaSceneDatabase sceneDatabase;
    private readonly CombatCharacterInstanceRecipe.FactoryFromInventoryCharacter characterRecipeFactoryInventory;
    private readonly CombatCharacterInstanceRecipe.FactoryFromCombatTemplate characterRecipeFactoryCombatTemplate;
    private readonly QuickPlaySettingsScriptable settings;
    private readonly GameConstantsScriptable gameConstants;
    private readonly TeamDifficultyHelper difficultyHelper;

    [Inject]
    private EncounterFactoryQuickPlay(Inventory inventory, TeamDifficultyHelper difficultyHelper, RenroRiaSceneDatabase sceneDatabase, CombatCharacterInstanceRecipe.FactoryFromInventoryCharacter characterRecipeFactoryInventory, CombatCharacterInstanceRecipe.FactoryFromCombatTemplate characterRecipeFactoryCombatTemplate, QuickPlaySettingsScriptable settings, GameConstantsScriptable gameConstants) {
        this.inventory = inventory;
        this.difficultyHelper = difficultyHelper;
        this.sceneDatabase = sceneDatabase;
        this.characterRecipeFactoryInventory = characterRecipeFactoryInventory;
        this.characterRecipeFactoryCombatTemplate = characterRecipeFactoryCombatTemplate;
        this.settings = settings;
        this.gameConstants = gameConstants;
    }

    public IEncounterInstance Create(QuickPlayEncounterConfig config) {
        List<CombatCharacterInstanceRecipe> playersTeam = new List<CombatCharacterInstanceRecipe>();
        foreach (IInventoryCharacterInstance character in inventory.GetEquippedCharacters()) {
            playersTeam.Add(characterRecipeFactoryInventory.Create(character));
        }

        List<CombatCharacterInstanceTemplateScriptable> pool = new List<CombatCharacterInstanceTemplateScriptable>(settings.CharacterPool.Characters);
        pool.RemoveAll(template => template == null);
        List<CombatCharacterInstanceRecipe> opponents = new List<CombatCharacterInstanceRecipe>();
        int opponentCount = Mathf.Min(Mathf.Max(1, config.MaxOpponents), pool.Count);
        for (int i = 0; i < opponentCount; i++) {
            int pick = Random.Range(0, pool.Count);
            opponents.Add(characterRecipeFactoryCombatTemplate.Create(config.Difficulty, pool[pick]));
            pool.RemoveAt(pick);
        }

        MutableEncounterInstance instance = new MutableEncounterInstance();
        instance.LeftTeam = new EncounterTeam(difficultyHelper.CalculatePlayersApproximateCurrentLoadoutDifficulty(), playersTeam);
        instance.RightTeam = new EncounterTeam(config.Difficulty, opponents);
        instance.EncounterSource = new EncounterSourceQuickPlay(sceneDatabase.Menu, sceneDatabase.Menu);

        List<EnvironmentScriptable> environments = new List<EnvironmentScriptable>(settings.EnvironmentPool.Environments);
        environments.RemoveAll(environment => environment == null);
        if (environments.Count > 0) {
            instance.EncounterEnvironment = environments[Random.Range(0, environments.Count)];
        }

        FixedRewards fixedRewards = new FixedRewards(settings.FixedRewardsPerMatch != null ? settings.FixedRewardsPerMatch : gameConstants.FallbackFixedReward);
        fixedRewards.XPReward = Mathf.RoundToInt(fixedRewards.XPReward * settings.expMultiplier);
        for (int i = 0; i < fixedRewards.CurrencyRewards.Count; i++) {
            Currency currency = fixedRewards.CurrencyRewards[i];
            fixedRewards.CurrencyRewards[i] = new Currency(currency.Type, Mathf.RoundToInt(currency.Amount * settings.currencyMultiplier));
        }
        instance.FixedRewards = fixedRewards;
        instance.LotteryRewards = settings.LotteryRewardsPerMatch != null ? settings.LotteryRewardsPerMatch : gameConstants.FallbackLotteryReward;
        return instance;
    }
}
