/*
 * Reports economy transactions to analytics, with one method for each source: encounter and
 * quick-play results, store purchases, rewarded ads, level-ups, dismissals, crystal openings and
 * code redemptions. Each method takes the EconTransaction plus context for its source.
 */
using DeltaDNA;

using DALRARA.SwitchBlade.IAP;

public interface IEconTransactionAnalyticsReporter
{
	void ReportWorldMapEncounterWinTransaction(EconTransaction t, bool isFirstWinOnNode);
	void ReportWorldMapEncounterLossTransaction(EconTransaction t);
	void ReportQuickPlayWinTransaction(EconTransaction t);
	void ReportQuickPlayLossTransaction(EconTransaction t);
	void ReportStoreVirtualPurchaseTransaction(EconTransaction t, FeaturedStoreItemOrigin featuredSource = FeaturedStoreItemOrigin.Unknown);
	/// <summary>
	/// Real-money purchases also carry the store transaction ID and the local receipt validation
	/// result. The featured source defaults to Unknown when omitted, as it does for virtual
	/// purchases.
	/// </summary>
	void ReportStoreRealPurchaseTransaction(EconTransaction t, string iapTransactionID, LocalReceiptValidationResult localReceiptValidationResult, FeaturedStoreItemOrigin featuredSource = FeaturedStoreItemOrigin.Unknown);
	/// <summary>
	/// successfullyWatched defaults to true, so callers pass false only for an ad that was not
	/// completed.
	/// </summary>
	void ReportRewardedAdTransaction(EconTransaction t, string adPlacementID, bool successfullyWatched = true);
	void ReportCharacterLevelUpTransaction(EconTransaction t);
	void ReportCharacterDismissedTransaction(EconTransaction t);
	void ReportWeaponDismissedTransaction(EconTransaction t);
	void ReportCrystalOpenTransaction(EconTransaction t, int secondsRemainingOnTimer);
    void ReportCodeRedeemedTransaction(EconTransaction t, SwitchBlade.Online.CodeRedeemValidateResult redeemResult);
}
