/*
 * Turns one economy transaction into analytics events: a core event for the transaction as a
 * whole, plus one sub-event for each item received or spent. Each public Report method picks a
 * fixed origin type, builds the core event, adds the parameters for that origin, and then calls
 * AppendTransactionItemsAndReportEvents. That method walks ItemsReceived and then ItemsSpent,
 * creating sub-events that carry the same transaction ID and origin. It also copies currency
 * totals onto the core event, then reports the core event followed by every sub-event. The only
 * state is the event factory given at construction.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade.AnalyticsService;
using DALRARA.SwitchBlade.IAP;
using SwitchBlade.Online;
using static MMMAnalyticsEvents.EconParams;

public class MMMEconTransactionAnalyticsReporter : IEconTransactionAnalyticsReporter
{
	/// <summary>
	/// Every core event and sub-event is created through this factory; it is set once in the
	/// constructor and never replaced.
	/// </summary>
	private AnalyticsEventFactory eventFactory;

	private MMMEconTransactionAnalyticsReporter(AnalyticsEventFactory eventFactory)
	{
		this.eventFactory = eventFactory;
	}

	public void ReportCharacterLevelUpTransaction(EconTransaction t)
	{
		const EconOriginType originType = EconOriginType.CharacterLevelUp;

		var coreEvent = CreateCoreEvent(t, originType);

		AppendTransactionItemsAndReportEvents(coreEvent, t, originType);
	}

	public void ReportCrystalOpenTransaction(EconTransaction t, int secondsRemainingOnTimer)
	{
		const EconOriginType originType = EconOriginType.CrystalOpen;

		var coreEvent = CreateCoreEvent(t, originType);
		// The timer value is sent as given; no range or sign check is applied here.
		coreEvent.SetParam("crystalRemainingSeconds", secondsRemainingOnTimer);

		AppendTransactionItemsAndReportEvents(coreEvent, t, originType);
	}

	public void ReportCodeRedeemedTransaction(EconTransaction t, CodeRedeemValidateResult redeemResult)
	{
		const EconOriginType originType = EconOriginType.CodeRedeem;

		var coreEvent = CreateCoreEvent(t, originType);
		coreEvent.SetParam("redeemCode", redeemResult.Code);
		coreEvent.SetParam("redeemCodeType", redeemResult.CodeType.ToString());
		// A null or empty SKU is sent as the literal "unknown", so this parameter is never empty;
		// Code and CodeType are passed through without such a fallback.
		coreEvent.SetParam("redeemCodeSKU", string.IsNullOrEmpty(redeemResult.ProductSKU) ? "unknown" : redeemResult.ProductSKU);

		AppendTransactionItemsAndReportEvents(coreEvent, t, originType);
	}

	public void ReportRewardedAdTransaction(EconTransaction t, string adPlacementID, bool successfullyWatched = true)
	{
		const EconOriginType originType = EconOriginType.RewardedAd;

		var coreEvent = CreateCoreEvent(t, originType);
		coreEvent.SetParam("adPlacementID", adPlacementID);
		coreEvent.SetParam("addSuccessfullyWatched", successfullyWatched);
		// This changes the caller's transaction, not just the event. It must run before
		// AppendTransactionItemsAndReportEvents so that the ad watch shows up as a SpentAdWatch
		// sub-event. Reporting the same transaction twice adds a second ad watch to its spent
		// items.
		t.ItemsSpent.AddAdWatch(adPlacementID);

		AppendTransactionItemsAndReportEvents(coreEvent, t, originType);
	}

	public void ReportStoreVirtualPurchaseTransaction(EconTransaction t, FeaturedStoreItemOrigin featuredSource = FeaturedStoreItemOrigin.NotFeatured)
	{
		const EconOriginType originType = EconOriginType.StoreVirtualPurchase;

		var coreEvent = CreateCoreEvent(t, originType);
		coreEvent.SetParam("storeItemFeatureSource", featuredSource.ToString());

		AppendTransactionItemsAndReportEvents(coreEvent, t, originType);
	}

	public void ReportStoreRealPurchaseTransaction(EconTransaction t, string iapTransactionID, LocalReceiptValidationResult localReceiptValidationResult, FeaturedStoreItemOrigin featuredSource = FeaturedStoreItemOrigin.NotFeatured)
	{
		// The validation result is reduced to an int by IntValueForLocalReceiptValidationResult
		// before it is set as a parameter.
		var receiptValidatedLocally = IntValueForLocalReceiptValidationResult(localReceiptValidationResult);
		const EconOriginType originType = EconOriginType.StoreRealPurchase;

		var coreEvent = CreateCoreEvent(t, originType);
		coreEvent.SetParam("transactionID", iapTransactionID);
		coreEvent.SetParam("receiptValidatedLocally", receiptValidatedLocally);
		coreEvent.SetParam("storeItemFeatureSource", featuredSource.ToString());

		AppendTransactionItemsAndReportEvents(coreEvent, t, originType);
	}

	public void ReportWorldMapEncounterWinTransaction(EconTransaction t, bool isFirstWinOnNode)
	{
		const EconOriginType originType = EconOriginType.WorldMapEncounterWin;

		var coreEvent = CreateCoreEvent(t, originType);
		coreEvent.SetParam("isFirstWinOnNode", isFirstWinOnNode);

		AppendTransactionItemsAndReportEvents(coreEvent, t, originType);
	}

	public void ReportWorldMapEncounterLossTransaction(EconTransaction t)
	{
		const EconOriginType originType = EconOriginType.WorldMapEncounterLoss;

		var coreEvent = CreateCoreEvent(t, originType);

		AppendTransactionItemsAndReportEvents(coreEvent, t, originType);
	}

	public void ReportQuickPlayWinTransaction(EconTransaction t)
	{
		const EconOriginType originType = EconOriginType.QuickPlayWin;

		var coreEvent = CreateCoreEvent(t, originType);

		AppendTransactionItemsAndReportEvents(coreEvent, t, originType);
	}

	public void ReportQuickPlayLossTransaction(EconTransaction t)
	{
		const EconOriginType originType = EconOriginType.QuickPlayLoss;

		var coreEvent = CreateCoreEvent(t, originType);

		AppendTransactionItemsAndReportEvents(coreEvent, t, originType);
	}

	public void ReportCharacterDismissedTransaction(EconTransaction t)
	{
		const EconOriginType originType = EconOriginType.CharacterDismissed;

		var coreEvent = CreateCoreEvent(t, originType);

		AppendTransactionItemsAndReportEvents(coreEvent, t, originType);
	}

	public void ReportWeaponDismissedTransaction(EconTransaction t)
	{
		const EconOriginType originType = EconOriginType.WeaponDismissed;

		var coreEvent = CreateCoreEvent(t, originType);

		AppendTransactionItemsAndReportEvents(coreEvent, t, originType);
	}

	/// <summary>
	/// Builds the "econCoreTransactionEvent" with the transaction ID and the origin type as a
	/// string; item and currency data are added later by AppendTransactionItemsAndReportEvents.
	/// </summary>
	private IAnalyticsEvent CreateCoreEvent(EconTransaction t, EconOriginType originType)
	{
		var coreEvent = eventFactory.Create("econCoreTransactionEvent");
		coreEvent.SetParam("econTransactionID", t.TransactionID);
		coreEvent.SetParam("econOriginType", StringValueForOriginType(originType));

		return coreEvent;
	}

	/// <summary>
	/// Takes the core transaction ID so that each "econSubTransactionEvent" can be joined back to
	/// its core event on econTransactionID, together with its origin and item type.
	/// </summary>
	private IAnalyticsEvent CreateSubEvent(string coreTransactionID, EconOriginType originType, EconItemType itemType)
	{
		var subEvent = eventFactory.Create("econSubTransactionEvent");
		subEvent.SetParam("econTransactionID", coreTransactionID);
		subEvent.SetParam("econOriginType", StringValueForOriginType(originType));
		subEvent.SetParam("econItemType", StringValueForEconItemType(itemType));

		return subEvent;
	}


	/// <summary>
	/// The core event must not be reported before this method runs, because the currency branches
	/// below still add parameters to it.
	/// </summary>
	private void AppendTransactionItemsAndReportEvents(IAnalyticsEvent coreEvent, EconTransaction t, EconOriginType originType)
	{
		// Sub-events are collected instead of sent at once, so that the core event can be reported
		// first with all its currency totals set. Example: a transaction that receives 2
		// characters and 50 standard currency, and spends nothing, yields 3 sub-events, and its
		// core event gets receivedCurrencyStandard = 50.
		var subEvents = new List<IAnalyticsEvent>();

		// Received

		foreach (var character in t.ItemsReceived.Characters)
		{
			var subEvent = CreateSubEvent(t.TransactionID, originType, EconItemType.ReceivedCharacter);
			subEvent.SetParam("characterBaseID", character.BaseID);
			subEvent.SetParam("characterInstanceID", character.InstanceID);
			subEvent.SetParam("characterTier", character.StarTier);
			subEvent.SetParam("characterLevel", character.Level);

			subEvents.Add(subEvent);
		}

		// Level-up groups exist only on the received side; the spent side has no CharacterLevelUps
		// or WeaponLevelUps loop.
		foreach (var levelUp in t.ItemsReceived.CharacterLevelUps)
		{
			var subEvent = CreateSubEvent(t.TransactionID, originType, EconItemType.ReceivedCharacterLevelUp);
			subEvent.SetParam("characterBaseID", levelUp.BaseID);
			subEvent.SetParam("characterInstanceID", levelUp.InstanceID);
			subEvent.SetParam("characterTier", levelUp.StarTier);
			subEvent.SetParam("characterLevel", levelUp.Level);

			subEvents.Add(subEvent);
		}

		// XP entries carry the same identity fields as characters, plus the XP amount.
		foreach (var characterXp in t.ItemsReceived.CharacterXPs)
		{
			var subEvent = CreateSubEvent(t.TransactionID, originType, EconItemType.ReceivedCharacterXP);
			subEvent.SetParam("characterBaseID", characterXp.BaseID);
			subEvent.SetParam("characterInstanceID", characterXp.InstanceID);
			subEvent.SetParam("characterTier", characterXp.StarTier);
			subEvent.SetParam("characterLevel", characterXp.Level);
			subEvent.SetParam("characterXP", characterXp.XP);

			subEvents.Add(subEvent);
		}

		foreach (var crystal in t.ItemsReceived.Crystals)
		{
			var subEvent = CreateSubEvent(t.TransactionID, originType, EconItemType.ReceivedCrystal);
			subEvent.SetParam("crystalBaseID", crystal.BaseID);
			subEvent.SetParam("crystalInstanceID", crystal.InstanceID);

			subEvents.Add(subEvent);
		}

		foreach (var weapon in t.ItemsReceived.Weapons)
		{
			var subEvent = CreateSubEvent(t.TransactionID, originType, EconItemType.ReceivedWeapon);
			subEvent.SetParam("weaponBaseID", weapon.BaseID);
			subEvent.SetParam("weaponInstanceID", weapon.InstanceID);
			subEvent.SetParam("weaponTier", weapon.StarTier);
			subEvent.SetParam("weaponLevel", weapon.Level);

			subEvents.Add(subEvent);
		}

		foreach (var weaponLevelUp in t.ItemsReceived.WeaponLevelUps)
		{
			var subEvent = CreateSubEvent(t.TransactionID, originType, EconItemType.ReceivedWeaponLevelUp);
			subEvent.SetParam("weaponBaseID", weaponLevelUp.BaseID);
			subEvent.SetParam("weaponInstanceID", weaponLevelUp.InstanceID);
			subEvent.SetParam("weaponTier", weaponLevelUp.StarTier);
			subEvent.SetParam("weaponLevel", weaponLevelUp.Level);

			subEvents.Add(subEvent);
		}

		// Currencies are scalar totals, not lists. A sub-event is made only when the amount is
		// above zero, so zero or negative amounts add neither a sub-event nor a core-event
		// parameter.
		if (t.ItemsReceived.StandardCurrency > 0)
		{
			var subEvent = CreateSubEvent(t.TransactionID, originType, EconItemType.ReceivedCurrencyStandard);
			subEvent.SetParam("currencyAmount", t.ItemsReceived.StandardCurrency);
			subEvents.Add(subEvent);
			// The same amount is also placed on the core event, so currency totals can be read
			// without joining the sub-events.
			coreEvent.SetParam("receivedCurrencyStandard", t.ItemsReceived.StandardCurrency);
		}

		if (t.ItemsReceived.PremiumCurrency > 0)
		{
			var subEvent = CreateSubEvent(t.TransactionID, originType, EconItemType.ReceivedCurrencyPremium);
			subEvent.SetParam("currencyAmount", t.ItemsReceived.PremiumCurrency);
			subEvents.Add(subEvent);
			coreEvent.SetParam("receivedCurrencyPremium", t.ItemsReceived.PremiumCurrency);
		}

		// Time is only recorded as a sub-event; unlike currency, it is not copied onto the core
		// event.
		if (t.ItemsReceived.TimeInSeconds > 0)
		{
			var subEvent = CreateSubEvent(t.TransactionID, originType, EconItemType.ReceivedTimeSeconds);
			subEvent.SetParam("timeSeconds", t.ItemsReceived.TimeInSeconds);
			subEvents.Add(subEvent);
		}

		// Spent

		foreach (var character in t.ItemsSpent.Characters)
		{
			var subEvent = CreateSubEvent(t.TransactionID, originType, EconItemType.SpentCharacter);
			subEvent.SetParam("characterBaseID", character.BaseID);
			subEvent.SetParam("characterInstanceID", character.InstanceID);
			subEvent.SetParam("characterTier", character.StarTier);
			subEvent.SetParam("characterLevel", character.Level);

			subEvents.Add(subEvent);
		}

		foreach (var characterXp in t.ItemsSpent.CharacterXPs)
		{
			var subEvent = CreateSubEvent(t.TransactionID, originType, EconItemType.SpentCharacterXP);
			subEvent.SetParam("characterBaseID", characterXp.BaseID);
			subEvent.SetParam("characterInstanceID", characterXp.InstanceID);
			subEvent.SetParam("characterTier", characterXp.StarTier);
			subEvent.SetParam("characterLevel", characterXp.Level);
			subEvent.SetParam("characterXP", characterXp.XP);

			subEvents.Add(subEvent);
		}

		foreach (var crystal in t.ItemsSpent.Crystals)
		{
			var subEvent = CreateSubEvent(t.TransactionID, originType, EconItemType.SpentCrystal);
			subEvent.SetParam("crystalBaseID", crystal.BaseID);
			subEvent.SetParam("crystalInstanceID", crystal.InstanceID);

			subEvents.Add(subEvent);
		}

		foreach (var weapon in t.ItemsSpent.Weapons)
		{
			var subEvent = CreateSubEvent(t.TransactionID, originType, EconItemType.SpentWeapon);
			subEvent.SetParam("weaponBaseID", weapon.BaseID);
			subEvent.SetParam("weaponInstanceID", weapon.InstanceID);
			subEvent.SetParam("weaponTier", weapon.StarTier);
			subEvent.SetParam("weaponLevel", weapon.Level);

			subEvents.Add(subEvent);
		}

        // Ad watches appear only on the spent side. For rewarded ads, the watch was added by
        // ReportRewardedAdTransaction just before this call.
        foreach (var adWatch in t.ItemsSpent.AdWatches)
        {
            var subEvent = CreateSubEvent(t.TransactionID, originType, EconItemType.SpentAdWatch);
            subEvent.SetParam("adPlacementID", adWatch.AdPlacementID);

            subEvents.Add(subEvent);
        }

		// Same rule as the received currencies: only amounts above zero create a sub-event and set
		// spentCurrencyStandard on the core event.
		if (t.ItemsSpent.StandardCurrency > 0)
		{
			var subEvent = CreateSubEvent(t.TransactionID, originType, EconItemType.SpentCurrencyStandard);
			subEvent.SetParam("currencyAmount", t.ItemsSpent.StandardCurrency);
			subEvents.Add(subEvent);
			coreEvent.SetParam("spentCurrencyStandard", t.ItemsSpent.StandardCurrency);
		}

		if (t.ItemsSpent.PremiumCurrency > 0)
		{
			var subEvent = CreateSubEvent(t.TransactionID, originType, EconItemType.SpentCurrencyPremium);
			subEvent.SetParam("currencyAmount", t.ItemsSpent.PremiumCurrency);
			subEvents.Add(subEvent);
			coreEvent.SetParam("spentCurrencyPremium", t.ItemsSpent.PremiumCurrency);
		}

		// Spent time is also recorded as a sub-event only, with no core-event parameter.
		if (t.ItemsSpent.TimeInSeconds > 0)
		{
			var subEvent = CreateSubEvent(t.TransactionID, originType, EconItemType.SpentTimeSeconds);
			subEvent.SetParam("timeSeconds", t.ItemsSpent.TimeInSeconds);
			subEvents.Add(subEvent);
		}

		// The core event is sent with true and each sub-event with false. It goes first, after
		// every core parameter has been set.
		coreEvent.Report(true);

		// Sub-events are sent in the order they were built: all received groups, then all spent
		// groups, each in the order of its source collection. A transaction with no items and no
		// positive amounts reports only the core event.
		foreach (var subEvent in subEvents)
		{
			subEvent.Report(false);
		}
	}
}
