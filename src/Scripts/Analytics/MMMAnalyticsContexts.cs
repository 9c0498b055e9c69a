/// <summary>
/// String keys for analytics context names and parameter names, grouped in nested static classes,
/// plus the event and parameter keys for rewarded video ads.
/// </summary>
public static class MMMAnalyticsContexts
{
    /// <summary>
    /// Used to define contexts that are used in the majority of events that we track
    /// </summary>
    public static class Global
    {
        public const string ContextName = "global";
    }

    /// <summary>
    /// Each string here is a key attached to analytics data, so changing a value changes the
    /// recorded key while the constant's name stays the same.
    /// </summary>
    public static class GlobalParams
    {
        public const string BuildNumber            = "buildNumber";
        public const string WalletCurrencyStandard = "walletCurrencyStandard";
        public const string WalletCurrencyPremium  = "walletCurrencyPremium";

        public const string NthBattle                 = "nthBattle";
        public const string AverageMatchesPerRound    = "avgMatchesPerRound";
        public const string NumOwnedCharacters        = "numOwnedCharacters";
        public const string AverageLevelTop4Characters = "avgLevelTop4Characters";
        public const string AverageTierTop4Characters  = "avgTierTop4Characters";
        public const string InTutorial                 = "inTutorial";
    }
    
    public static class Battle
    {
        public const string ContextName = "battle";
    }
    
    public static class BattleCharacter
    {
        /// <summary>
        /// The value is battleTeam even though the class is called BattleCharacter, and the string,
        /// not the class name, is what gets used as the context name.
        /// </summary>
        public const string ContextName  = "battleTeam";
    }

    /// <summary>
    /// The rewarded video ad event name and its parameter keys sit at the outer class level rather
    /// than in a nested class.
    /// </summary>
    public const string RewardedVideoAdEvent = "rewardedVideoAd";
    public const string ParamAdID            = "adID";
    public const string ParamAdUserAction    = "adUserAction";

}// MMMAnalyticsContexts
