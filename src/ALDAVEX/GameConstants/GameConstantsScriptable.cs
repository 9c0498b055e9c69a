using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "GameConstants/Game Constants")]
public class GameConstantsScriptable : ScriptableObject
{
    [Serializable]
    public class DifficultyBalanceSettings
    {
        public float PlayerLevelStarTierDifficultyWeightFactor = 0.5f;
        public float TeamAverageDifficultyWeighting = 0.5f;
        public float TeamDifficultyMultiplierPerAdditionalCharacter = 1.2f;
        public float DifficultyPerCharacterLevel = 1f;
        public float DifficultyPerCharacterStarTier = 10f;
        public float DifficultyPerWeaponLevel = 1f;
        public float DifficultyPerWeaponStarTier = 10f;
        public float MatchAIMultiplierPerDifficulty = 0.01f;
    }

    [Serializable]
    public class ColourTableSettings
    {
        public List<Color> DamageColours = new List<Color>();
        public List<Color> TierColours = new List<Color>();

        public Color GetDamageColour(DamageType damageType)
        {
            int index = (int)damageType;
            return index < DamageColours.Count ? DamageColours[index] : Color.white;
        }

        public Color GetTierColour(int starTier)
        {
            int index = starTier - 1;
            return index >= 0 && index < TierColours.Count ? TierColours[index] : Color.white;
        }
    }

    [Header("Characters")]
    [SerializeField] private int maxCharacterLevel = 30;
    [SerializeField] private int maxStarTier = 5;
    [SerializeField] private float characterXpBase = 100f;
    [SerializeField] private float characterXpGrowth = 1.2f;
    [SerializeField] private float levelUpgradeCostBase = 50f;
    [SerializeField] private float levelUpgradeCostGrowth = 1.25f;
    [SerializeField] private float xpEarnedPerEnemyLevel = 10f;
    [SerializeField] private TierMultipliers characterTierBonuses = new TierMultipliers();

    [Header("Economy")]
    [SerializeField] private int dismissalBaseCurrencyPerStarTier = 10;
    [SerializeField] private int collectionCountLimit = 50;
    [SerializeField] private int weaponCountLimit = 100;
    [SerializeField] private int crystalCountLimit = 4;
    [SerializeField] private int characterLoadoutSize = 3;
    [SerializeField] private float victoryBaseCurrencyPerEnemyLevel = 5f;
    [SerializeField] private float victoryPremiumCurrencyPerEnemyLevel = 0f;
    [SerializeField] private float secondsPerPremiumCurrency = 600f;
    [SerializeField] private double coinRewardAdTimerCooldownInSeconds = 3600;
    [SerializeField] private double spaceBucksRewardAdTimerCooldownInSeconds = 3600;
    [SerializeField] private double crystalRewardAdTimerCooldownInSeconds = 3600;

    [Header("Rewards")]
    [SerializeField] private FixedRewardsScriptable fallbackFixedReward;
    [SerializeField] private LotteryRewardsScriptable fallbackLotteryReward;
    [SerializeField] private FixedRewardsScriptable defeatReward;

    [Header("Balance")]
    [SerializeField] private DifficultyBalanceSettings difficultyBalance = new DifficultyBalanceSettings();
    [SerializeField] private ColourTableSettings colourTable = new ColourTableSettings();
    [SerializeField] private LocalizedTipsScriptable localizedTips;

    public int MaxCharacterLevel => maxCharacterLevel;
    public int DismissalBaseCurrencyPerStarTier => dismissalBaseCurrencyPerStarTier;
    public int CollectionCountLimit => collectionCountLimit;
    public int WeaponCountLimit => weaponCountLimit;
    public int CrystalCountLimit => crystalCountLimit;
    public int CharacterLoadoutSize => characterLoadoutSize;
    public float VictoryBaseCurrencyPerEnemyLevel => victoryBaseCurrencyPerEnemyLevel;
    public float VictoryPremiumCurrencyPerEnemyLevel => victoryPremiumCurrencyPerEnemyLevel;
    public double CoinRewardAdTimerCoodownInSeconds => coinRewardAdTimerCooldownInSeconds;
    public double SpaceBucksRewardAdTimerCooldownInSeconds => spaceBucksRewardAdTimerCooldownInSeconds;
    public double CrystalRewardAdTimerCooldownInSeconds => crystalRewardAdTimerCooldownInSeconds;
    public TierMultipliers CharacterTierBonuses => characterTierBonuses;
    public DifficultyBalanceSettings DifficultyBalance => difficultyBalance;
    public ColourTableSettings ColourTable => colourTable;
    public LocalizedTipsScriptable LocalizedTips => localizedTips;
    public FixedRewardsScriptable FallbackFixedReward => fallbackFixedReward;
    public LotteryRewardsScriptable FallbackLotteryReward => fallbackLotteryReward;
    public FixedRewardsScriptable DefeatReward => defeatReward;

    public int CharacterXpNeededToLevel(int level)
    {
        return Mathf.FloorToInt(characterXpBase * Mathf.Pow(characterXpGrowth, Mathf.Max(0, level - 1)));
    }

    public int GetLevelUpgradeCost(int level)
    {
        return Mathf.FloorToInt(levelUpgradeCostBase * Mathf.Pow(levelUpgradeCostGrowth, Mathf.Max(0, level - 1)));
    }

    public int GetXpEarnedFromCharacter(int level)
    {
        return Mathf.FloorToInt(xpEarnedPerEnemyLevel * level);
    }

    public int GetPremiumCurrencyCost(float remainingSeconds)
    {
        return remainingSeconds <= 0f ? 0 : Mathf.CeilToInt(remainingSeconds / secondsPerPremiumCurrency);
    }

    public float GetDifficultyRatingForCharacterLevel(int level)
    {
        return level * difficultyBalance.DifficultyPerCharacterLevel;
    }

    public float GetDifficultyRatingForCharacterStarTier(int starTier)
    {
        return starTier * difficultyBalance.DifficultyPerCharacterStarTier;
    }

    public int GetCharacterLevelForDifficultyRating(float difficultyRating)
    {
        return Mathf.Clamp(Mathf.RoundToInt(difficultyRating / difficultyBalance.DifficultyPerCharacterLevel), 1, maxCharacterLevel);
    }

    public int GetCharacterStarTierForDifficultyRating(float difficultyRating)
    {
        return Mathf.Clamp(Mathf.FloorToInt(difficultyRating / difficultyBalance.DifficultyPerCharacterStarTier), 1, maxStarTier);
    }

    public int GetWeaponLevelForDifficultyRating(float difficultyRating)
    {
        return Mathf.Clamp(Mathf.RoundToInt(difficultyRating / difficultyBalance.DifficultyPerWeaponLevel), 1, maxCharacterLevel);
    }

    public int GetWeaponStarTierForDifficultyRating(float difficultyRating)
    {
        return Mathf.Clamp(Mathf.FloorToInt(difficultyRating / difficultyBalance.DifficultyPerWeaponStarTier), 1, maxStarTier);
    }

    public float GetMatchAIMultiplier(float difficultyRating)
    {
        return 1f + difficultyRating * difficultyBalance.MatchAIMultiplierPerDifficulty;
    }
}
