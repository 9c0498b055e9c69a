/*
 * Just before the analytics context reads its parameters, fills it with global player state. This
 * covers wallet balances, the stored battle counter, cumulative average matches per round, the
 * owned character count, average level and star tier of up to four highest-level characters, and
 * whether the tutorial is incomplete. The character buffer is a field reused on every call rather
 * than reallocated.
 */
using System;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.AnalyticsService;

public class GlobalAnalytics : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject]
    private IAnalyticsEventContext analyticsContext;

    [SwitchBladeInject]
    private Inventory inventory;

    [SwitchBladeInject]
    private AnalyticsDataManager analyticsData;
    
    [SwitchBladeInject]
    private TutorialTracker tutorialTracker;

    const int kNumTopChars = 4;
    /// <summary>
    /// The inventory fills this four-slot buffer on each read; slots it leaves null are skipped
    /// below.
    /// </summary>
    IInventoryCharacterInstance[] topOwnedChars = new IInventoryCharacterInstance[kNumTopChars];

    protected override void Initialized()
    {
        base.Initialized();
        analyticsContext.OnWillReadParameters += AnalyticsContext_OnWillReadParameters;
    }

    void AnalyticsContext_OnWillReadParameters()
    {
        int walletStandardCurrency = inventory.GetCurrency(CurrencyType.BasicCurrency);
        int walletPremiumCurrency = inventory.GetCurrency(CurrencyType.PremiumCurrency);
        inventory.PopulateWithHighestLevelCharacters(topOwnedChars);

        float totalLevelTop4Characters = 0;
        float totalTierTop4Characters = 0;

        int numTopChars = 0;
        float avgLevelTop4Chars = 0;
        float avgTierTop4Chars = 0;

        // Averages cover only filled slots, e.g. levels 10, 8 and 6 with one empty slot give 8,
        // not 6.
        for (int i = 0; i < topOwnedChars.Length; ++i)
        {
            if (topOwnedChars[i] != null)
            {
                totalLevelTop4Characters += topOwnedChars[i].Progress.Level.Current;
                totalTierTop4Characters += topOwnedChars[i].Progress.StarTier.Current;
                numTopChars++;
            }
        }

        // With no filled slots, both averages stay 0 instead of dividing by zero.
        if (numTopChars > 0)
        {
            avgLevelTop4Chars = totalLevelTop4Characters / numTopChars;
            avgTierTop4Chars = totalTierTop4Characters / numTopChars;
        }
            
        analyticsContext.SetParam("buildNumber", 3854L);
        analyticsContext.SetParam("walletCurrencyStandard", walletStandardCurrency);
        analyticsContext.SetParam("walletCurrencyPremium", walletPremiumCurrency);
        // This is the stored counter, which BattleAnalytics advances when each battle initializes.
        analyticsContext.SetParam("nthBattle", analyticsData.BattleID);
        analyticsContext.SetParam("avgMatchesPerRound", analyticsData.AverageTileMatchesPerRound);
        analyticsContext.SetParam("numOwnedCharacters", inventory.GetNumOwnedCharacters());
        analyticsContext.SetParam("avgLevelTop4Characters", avgLevelTop4Chars);
        analyticsContext.SetParam("avgTierTop4Characters", avgTierTop4Chars);
        // Sends true while the tutorial is not yet complete.
        analyticsContext.SetParam("inTutorial", !tutorialTracker.IsComplete.Current);
    }
}
