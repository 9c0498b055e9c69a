/*
 * Builds the reward information for one encounter node. The highest level among the node's
 * enemies, created at the node's difficulty, sets the XP and both currency amounts. The node's own
 * scriptable rewards or its zone's supply the fixed and lottery parts. MMMNodeViewEncounter calls
 * this when configured and again when its node completes, passing whether first-time rewards
 * apply.
 */
using System;
using DALRARA.SwitchBlade.Util;
using UnityEngine;
using Zenject;

/// <summary>
/// Generates rewards for nodes when we create the prefab
/// </summary>
public class NodeRewardGenerator
{
    private GameConstantsScriptable gameConstants;

    private CombatCharacterInstanceRecipe.FactoryFromCombatTemplate characterRecipeFactoryCombatTemplate;

    public NodeRewardGenerator(
        GameConstantsScriptable gameConstants,
        CombatCharacterInstanceRecipe.FactoryFromCombatTemplate characterRecipeFactoryCombatTemplate)
    {
        this.gameConstants = gameConstants;
        this.characterRecipeFactoryCombatTemplate = characterRecipeFactoryCombatTemplate;
    }

    public RewardInformation GenerateRewardInformation(
        WorldMapZoneScriptable zoneScriptable,
        WorldMapNodeEncounterScriptable nodeScriptable,
        bool firstTimeReward)
    {
        RewardInformation generatedReward = new RewardInformation();

        //Figure out level so we can figure out currency amounts
        int highestLevel = 0;
        foreach (CombatCharacterInstanceTemplateScriptable characterTemplate in nodeScriptable.EnemyInstances)
        {
            // A recipe is built for each enemy only to read its current level; the recipe is not
            // kept.
            CombatCharacterInstanceRecipe characterRecipe = characterRecipeFactoryCombatTemplate.Create(
                nodeScriptable.DifficultyLevel,
                characterTemplate);
            if (characterRecipe.CharacterRecipe.Progress.Level.Current > highestLevel)
            {
                highestLevel = characterRecipe.CharacterRecipe.Progress.Level.Current;
            }
        }

        int xpEarnedAwardToParty = gameConstants.GetXpEarnedFromCharacter(highestLevel);

        // Mathf.RoundToInt rounds halves to the even integer. For example, a rate of 0.5 at level
        // 5 gives 2.5, which becomes 2.
        int baseCurrencyEarnedAwardToParty = Mathf.RoundToInt(gameConstants.VictoryBaseCurrencyPerEnemyLevel * highestLevel);

        int premiumCurrencyEarnedAwardToParty = Mathf.RoundToInt(gameConstants.VictoryPremiumCurrencyPerEnemyLevel * highestLevel);

        IFixedRewards fixedScriptableRewardsToUse;
        // First-time rewards win only when requested and set. Otherwise the node's repeat override
        // is used, and failing that the zone default. For example, firstTimeReward true with no
        // FirstTimeFixedReward but a RepeatOverrideFixedReward yields the override.
        if (firstTimeReward && nodeScriptable.FirstTimeFixedReward != null) 
        {
            fixedScriptableRewardsToUse = nodeScriptable.FirstTimeFixedReward;
        } 
        else if (nodeScriptable.RepeatOverrideFixedReward != null)
        {
            fixedScriptableRewardsToUse = nodeScriptable.RepeatOverrideFixedReward;
        } 
        else
        {
            fixedScriptableRewardsToUse = zoneScriptable.ZoneFixedReward;
        }

        // Chosen independently of the fixed reward, so a node can pair a first-time lottery with
        // the zone's fixed reward.
        ILotteryRewards lotteryScriptableRewardsToUse;
        if (firstTimeReward && nodeScriptable.FirstTimeLotteryReward != null)
        {
            lotteryScriptableRewardsToUse = nodeScriptable.FirstTimeLotteryReward;    
        }
        else if (nodeScriptable.RepeatOverrideLotteryReward != null)
        {
            lotteryScriptableRewardsToUse = nodeScriptable.RepeatOverrideLotteryReward;    
        }
        else
        {
            lotteryScriptableRewardsToUse = zoneScriptable.ZoneLotteryReward;
        }

        FixedRewards fixedRewards = new FixedRewards(fixedScriptableRewardsToUse);
        LotteryRewards lotteryRewards = new LotteryRewards(lotteryScriptableRewardsToUse);

        // The level-based currency and XP are added on top of whatever the chosen fixed reward
        // already contains.
        fixedRewards.CurrencyRewards.Add(new Currency(CurrencyType.BasicCurrency, baseCurrencyEarnedAwardToParty));
        fixedRewards.CurrencyRewards.Add(new Currency(CurrencyType.PremiumCurrency, premiumCurrencyEarnedAwardToParty));
        fixedRewards.XPReward += xpEarnedAwardToParty;

        generatedReward.fixedReward = fixedRewards;
        generatedReward.lotteryReward = lotteryRewards;

        return generatedReward;
    }
}
