/*
 * Builds the shop catalog once, in the constructor, from ScriptableObject shop items. Items come
 * from Resources, and when live payloads are injected, items from their bundles are appended after
 * them. Each item list is reversed before it is processed, so for a repeated id the copy loaded
 * last wins. One id set is shared by the real, virtual and rewarded loops, which run in that
 * order, so an id taken by an earlier kind blocks the later kinds. Surviving items are wrapped in
 * info objects and indexed by SKU, id and tab, and grouped into complete and featured collections
 * that the getters then only read.
 */
using System;
using DALRARA.SwitchBlade;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DALRARA.SwitchBlade.LocalizationTools;
using System.Linq;
using DALRARA.SwitchBlade.IAP;
using DALRARA.SwitchBlade.AssetBundles;
using Zenject;

public class MMMPurchaseDatabase: ILocalPurchaseInfoMap {
	/// <summary>
	/// The first IsDefaultPurchase item met in reversed order, which is the last one loaded.
	/// Otherwise it falls back to the first entry of allPurchases, and it stays null when there are
	/// no real-currency purchases.
	/// </summary>
	private ILocalPurchaseInfo defaultPurchaseInfo;

	/// <summary>
	/// Holds only real-currency purchases, in reversed load order; virtual and rewarded items are
	/// never added here.
	/// </summary>
	private List<ILocalPurchaseInfo> allPurchases = new List<ILocalPurchaseInfo>();
	/// <summary>
	/// SKU to real purchase. When two items share a SKU, the first one met in reversed order keeps
	/// it.
	/// </summary>
	private Dictionary<string, RealCurrencyPurchaseInfo> purchaseSkuMap = new Dictionary<string, RealCurrencyPurchaseInfo>();
	private Dictionary<string, RealCurrencyPurchaseInfo> realPurchaseIdMap = new Dictionary<string, RealCurrencyPurchaseInfo>();
	private Dictionary<string, VirtualCurrencyPurchaseInfo> virtualPurchaseIdMap = new Dictionary<string, VirtualCurrencyPurchaseInfo>();
	private Dictionary<string, RewardedVideoInShopInfo> rewardedVideoInShopMap = new Dictionary<string, RewardedVideoInShopInfo>();
	/// <summary>
	/// Tab id to the items placed in that tab. A collection is created the first time any item
	/// names the tab.
	/// </summary>
	private Dictionary<string, ShopItemCollection> tabMap = new Dictionary<string, ShopItemCollection>();

	public MMMPurchaseDatabase(
        LocalizationService locService, 
	    VirtualCurrencyPurchaseInfo.Factory virtualPurchaseFactory,
	    RewardedVideoInShopInfo.Factory rewardedVideoInShopFactory,
	    [SwitchBladeInjectOptional] LiveOpsPayloadCollection livePayloads = null
	) {		
		// Shared by all three loops, so ids must be unique across real, virtual and rewarded
		// items, not just within one kind.
		HashSet<string> availablePurchaseIds = new HashSet<string>();
		// Keyed by FeaturedItemId and matched against purchase Id. A purchase with no entry here
		// gets null FeatureInfo and stays out of FeaturedShopItemCollection.
		var featureLookup = new Dictionary<string, FeatureInfo>();

		// Get all statically-configured purchases

		var availableMMMRealPurchases = 
			Resources.LoadAll<MMMRealCurrencyShopItem>(
				"ScriptableObjects/Shop/RealCurrencyProducts"
			).ToList();
		var availableMMMVirtualPurchases = 
			Resources.LoadAll<MMMVirtualCurrencyShopItem>(
				"ScriptableObjects/Shop/VirtualCurrencyProducts"
			).ToList();
		// Rewarded-video items are read from the TimeProducts folder.
		var availableMMMRewardedPurchases = Resources.LoadAll<MMMRewardedVideoShopItem>("ScriptableObjects/Shop/TimeProducts").ToList();

		// Dynamically load or override any live-configured shop items
		if (livePayloads != null) {
			// Set whenever a payload collection is injected, whatever the payloads contain.
			SuccessfullyGatheredAllOnlinePurchases = true;

			// Payload items are appended after the Resources items. After the later Reverse they
			// are met first, so they override static items with the same id, and later payloads
			// override earlier ones.
			foreach (var payload in livePayloads.OrderedPayloads) {
				availableMMMRealPurchases.AddRange(payload.MainBundle.LoadAll<MMMRealCurrencyShopItem>());
			}

			foreach (var payload in livePayloads.OrderedPayloads) {
				availableMMMVirtualPurchases.AddRange(payload.MainBundle.LoadAll<MMMVirtualCurrencyShopItem>());
			}

			foreach (var payload in livePayloads.OrderedPayloads) {
				availableMMMRewardedPurchases.AddRange(payload.MainBundle.LoadAll<MMMRewardedVideoShopItem>());
			}

			foreach (var payload in livePayloads.OrderedPayloads) {
				var featureItems = payload.MainBundle.LoadAll<MMMShopItemFeature>();
				foreach (var featureItem in featureItems) {
					IAvatarLocator bannerOverride = null;
					// A banner override must resolve to an asset in this payload's localization
					// bundle. If it cannot, the whole feature is skipped, not only the banner.
					if (!string.IsNullOrEmpty(featureItem.LocalizedBannerOverride)) {
						if (payload.LocalizationBundle == null) {
							Snitch.LogWarning(
								"Skipping banner shop feature '"
								+ featureItem
								+ "' in bundle '"
								+ payload.MainBundle.Name
								+ "' (No correspondent localization bundle found)"
							);
							continue;
						} else if (!payload.LocalizationBundle.Contains(featureItem.LocalizedBannerOverride)) {
							Snitch.LogWarning(
								"Skipping banner shop feature '"
								+ featureItem
								+ "' in bundle '"
								+ payload.LocalizationBundle.Name
								+ "' (Could not find asset with name '"
								+ featureItem.LocalizedBannerOverride
								+ "')"
							);
							continue;
						}
						// The banner is looked up by asset name inside the payload's localization
						// bundle.
						bannerOverride = new BundleAvatarLocator(
							payload.LocalizationBundle,
							featureItem.LocalizedBannerOverride
						);
					}

					IAvatarLocator avatarOverride = null;
					if (featureItem.AvatarOverride != null) {
						avatarOverride = new SpriteAvatarLocator(featureItem.AvatarOverride);
					}

					string titleOverride = null;
					// Title and description are localized now, at construction; each stays null
					// when its pair is not valid.
					if (featureItem.TitleOverride.IsValid) {
						titleOverride = locService.GetLocalizedString(
							featureItem.TitleOverride.Key,
							featureItem.TitleOverride.Category.ToString()
						);
					}

					string descriptionOverride = null;
					if (featureItem.DescriptionOverride.IsValid) {
						descriptionOverride = locService.GetLocalizedString(
							featureItem.DescriptionOverride.Key,
							featureItem.DescriptionOverride.Category.ToString()
						);
					}

					// The indexer overwrites, so a later payload replaces an earlier feature with
					// the same FeaturedItemId.
					featureLookup[featureItem.FeaturedItemId] = new FeatureInfo(
						featureItem.SortingPriority,
						featureItem.VisibleWhen,
						bannerOverride,
						avatarOverride,
						titleOverride,
						descriptionOverride
					);
				}
			}
		}

		// Static features are written after the live ones. For a shared FeaturedItemId the
		// Resources feature therefore replaces the payload feature, which is the opposite of the
		// precedence used for purchases.
		foreach (var featureItem in Resources.LoadAll<MMMShopItemFeature>("ScriptableObjects/Shop/FeaturedProducts")) {
			IAvatarLocator bannerOverride = null;
			if (!string.IsNullOrEmpty(featureItem.LocalizedBannerOverride)) {
				// Static banners resolve through the localization service, with no check that the
				// asset exists.
				bannerOverride = new LocalizedResourceAvatarLocator(locService, featureItem.LocalizedBannerOverride);
			}

			IAvatarLocator avatarOverride = null;
			if (featureItem.AvatarOverride != null) {
				avatarOverride = new SpriteAvatarLocator(featureItem.AvatarOverride);
			}

			string titleOverride = null;
			if (featureItem.TitleOverride.IsValid) {
				titleOverride = locService.GetLocalizedString(
					featureItem.TitleOverride.Key,
					featureItem.TitleOverride.Category.ToString()
				);
			}

			string descriptionOverride = null;
			if (featureItem.DescriptionOverride.IsValid) {
				descriptionOverride = locService.GetLocalizedString(
					featureItem.DescriptionOverride.Key,
					featureItem.DescriptionOverride.Category.ToString()
				);
			}

			featureLookup[featureItem.FeaturedItemId] = new FeatureInfo(
				featureItem.SortingPriority,
				featureItem.VisibleWhen,
				bannerOverride,
				avatarOverride,
				titleOverride,
				descriptionOverride
			);
		}

		// Both collections must exist before the loops below add to them.
		CompleteShopItemCollection = new ShopItemCollection();
		FeaturedShopItemCollection = new ShopItemCollection();

		// We loop backwards against purchases so that the highest-ordered version takes precedence
		availableMMMRealPurchases.Reverse();
		// Example: a static item with id A followed by a payload item with id A gives [static A,
		// payload A], reversed to [payload A, static A]. The payload A is kept and the static A
		// logs a duplicate warning.
		foreach (var purchase in availableMMMRealPurchases) {
			// The id is reserved before the SKU check, so a purchase skipped for a duplicate SKU
			// still blocks that id for virtual and rewarded items.
			if (!availablePurchaseIds.Add(purchase.Id)) {
				Snitch.LogWarning("Discovered duplicate purchase id '" + purchase.Id + "! Using highest-ordered version.");
				continue;
			}
			if (purchaseSkuMap.ContainsKey(purchase.Sku)) {
				Snitch.LogWarning("Discovered duplicate sku '" + purchase.Sku + "! Skipping purchase with id '" + purchase.Id + "'");
				continue;
			}

			// Real purchases are localized here. Virtual and rewarded infos localize inside their
			// own constructors.
			string localizedDescriptionOverride = null;
			if (purchase.DescriptionOverride.IsValid) {
				localizedDescriptionOverride = locService.GetLocalizedString(
					purchase.DescriptionOverride.Key,
					purchase.DescriptionOverride.Category.ToString()
				);
			}
			string localizedTitleOverride = null;
			if (purchase.TitleOverride.IsValid) {
				localizedTitleOverride = locService.GetLocalizedString(
					purchase.TitleOverride.Key,
					purchase.TitleOverride.Category.ToString()
				);
			}
			string localizedShortDescriptionOverride = null;
			if (purchase.ShortDescriptionOverride.IsValid) {
				localizedShortDescriptionOverride = locService.GetLocalizedString(
					purchase.ShortDescriptionOverride.Key,
					purchase.ShortDescriptionOverride.Category.ToString()
				);
			}

			FeatureInfo featureInfo;
			if (!featureLookup.TryGetValue(purchase.Id, out featureInfo)) {
				featureInfo = null;
			}

			var purchaseId = new RealCurrencyPurchaseInfo(
				purchase.Id,
				purchase.Sku,
				purchase.FixedRewards,
                featureInfo,
				purchase.Priority,
				purchase.InShopTab != null ? purchase.InShopTab.TabID : null,
				purchase.AvatarOverride,
				localizedDescriptionOverride,
				localizedShortDescriptionOverride,
				localizedTitleOverride,
				purchase.VisibleWhen
			);

			// Only the first flagged item is kept; each later flagged item logs a warning naming
			// the default already chosen.
			if (purchase.IsDefaultPurchase) {
				if (defaultPurchaseInfo != null) {
					Snitch.LogWarning("Discovered more than one default purchase! Using highest-ordered one '" + defaultPurchaseInfo.Sku + "'");
				}
				else {
					defaultPurchaseInfo = purchaseId;
				}
			}

			if (purchase.InShopTab != null) {
				ShopItemCollection collection;
				if (!tabMap.TryGetValue(purchase.InShopTab.TabID, out collection)) {
					collection = new ShopItemCollection();
					tabMap.Add(purchase.InShopTab.TabID, collection);
				}
				collection.RealCurrencyInfos.Add(purchaseId);
			}

			realPurchaseIdMap[purchaseId.Id] = purchaseId;
			allPurchases.Add(purchaseId);
			// Add cannot hit a duplicate key here, because the SKU was checked above.
			purchaseSkuMap.Add(purchase.Sku, purchaseId);
			CompleteShopItemCollection.RealCurrencyInfos.Add(purchaseId);
			if (purchaseId.FeatureInfo != null) {
				FeaturedShopItemCollection.RealCurrencyInfos.Add(purchaseId);
			}
		}

		// With no flagged default, allPurchases[0] is the last-loaded real purchase because of the
		// reverse.
		if (defaultPurchaseInfo == null) {
			Snitch.LogWarning("No default purchase configured! Using first purchase we can find...");

			if (allPurchases.Count > 0) {
				defaultPurchaseInfo = allPurchases[0];
			}
		}

		// We loop backwards against purchases so that the highest-ordered version takes precedence
		availableMMMVirtualPurchases.Reverse();
		// Virtual items have no SKU, so only the shared id set filters duplicates. An id already
		// used by a real purchase is skipped here.
		foreach (var purchase in availableMMMVirtualPurchases) {
			if (!availablePurchaseIds.Add(purchase.Id)) {
				Snitch.LogWarning("Discovered duplicate purchase id '" + purchase.Id + "! Using highest-ordered version.");
				continue;
			}

			FeatureInfo featureInfo;
			if (!featureLookup.TryGetValue(purchase.Id, out featureInfo)) {
				featureInfo = null;
			}

			// The factory builds the info, which also needs services that are not passed here.
			// Localization and the cost string are produced in its constructor.
			var purchaseId = virtualPurchaseFactory.Create(new VirtualCurrencyPurchaseInfo.Config() {
				Id = purchase.Id,
				Priority = purchase.Priority,
				CostAmount = purchase.Amount,
				CostType = purchase.CostType,
				FixedRewards = purchase.FixedRewards,
				AvatarOverride = purchase.AvatarOverride,
				TitleLocalizationOverride = purchase.TitleOverride,
				DescriptionLocalizationOverride = purchase.DescriptionOverride,
				ShortDescriptionLocalizationOverride = purchase.ShortDescriptionOverride,
				FeatureInfo = featureInfo,
				ShopTab = purchase.InShopTab != null ? purchase.InShopTab.TabID : null,
				Conditional = purchase.VisibleWhen
			});

			if (purchase.InShopTab != null) {
				ShopItemCollection collection;
				if (!tabMap.TryGetValue(purchase.InShopTab.TabID, out collection)) {
					collection = new ShopItemCollection();
					tabMap.Add(purchase.InShopTab.TabID, collection);
				}
				collection.VirtualCurrencyInfos.Add(purchaseId);
			}

			// Add is safe because the id set already rejected duplicates.
			virtualPurchaseIdMap.Add(purchaseId.Id, purchaseId);
			CompleteShopItemCollection.VirtualCurrencyInfos.Add(purchaseId);
			if (purchaseId.FeatureInfo != null) {
				FeaturedShopItemCollection.VirtualCurrencyInfos.Add(purchaseId);
			}
		}

		// We loop backwards against purchases so that the highest-ordered version takes precedence
		availableMMMRewardedPurchases.Reverse();
		foreach (var purchase in availableMMMRewardedPurchases) {
			if (!availablePurchaseIds.Add(purchase.Id)) {
				Snitch.LogWarning("Discovered duplicate purchase id '" + purchase.Id + "! Using highest-ordered version.");
				continue;
			}

			// Rewarded items take no feature info, so they never enter FeaturedShopItemCollection.
			var purchaseId = rewardedVideoInShopFactory.Create(new RewardedVideoInShopInfo.Config() {
				Id = purchase.Id,
				Priority = purchase.Priority,
				FixedRewards = purchase.FixedRewards,
				CooldownType = purchase.CooldownType,
				AvatarOverride = purchase.AvatarOverride,
				TitleLocalizationOverride = purchase.TitleOverride,
				DescriptionLocalizationOverride = purchase.DescriptionOverride,
				ShopTab = purchase.InShopTab != null ? purchase.InShopTab.TabID : null,
				Conditional = purchase.VisibleWhen
			});

			if (purchase.InShopTab != null) {
				ShopItemCollection collection;
				if (!tabMap.TryGetValue(purchase.InShopTab.TabID, out collection)) {
					collection = new ShopItemCollection();
					tabMap.Add(purchase.InShopTab.TabID, collection);
				}
				collection.RewardedVideoInShopInfos.Add(purchaseId);
			}

			rewardedVideoInShopMap.Add(purchaseId.Id, purchaseId);
			CompleteShopItemCollection.RewardedVideoInShopInfos.Add(purchaseId);
		}
	}

	/// <summary>
	/// Returns null for an unknown SKU. A null sku makes the dictionary lookup throw.
	/// </summary>
	public RealCurrencyPurchaseInfo GetRealCurrencyPurchaseInfoForSku(string sku) {
		RealCurrencyPurchaseInfo purchaseInfo;
		if (purchaseSkuMap.TryGetValue(sku, out purchaseInfo)) {
			return purchaseInfo;
		}
		return null;
	}

	/// <summary>
	/// Only real-currency purchases, in reversed load order.
	/// </summary>
	public IEnumerable<ILocalPurchaseInfo> AllAvailableLocalPurchaseInfos {
		get { return allPurchases; }
	}

	public ShopItemCollection CompleteShopItemCollection {
		get;
		private set;
	}

	public ShopItemCollection FeaturedShopItemCollection {
		get;
		private set;
	}

	/// <summary>
	/// Null when no real-currency purchases were loaded.
	/// </summary>
	public ILocalPurchaseInfo GetDefaultPurchaseInfo() {
		return defaultPurchaseInfo;
	}

	/// <summary>
	/// Same SKU lookup as GetRealCurrencyPurchaseInfoForSku, typed as the interface for
	/// ILocalPurchaseInfoMap.
	/// </summary>
	public ILocalPurchaseInfo GetLocalPurchaseInfoForSku(string sku) {
		RealCurrencyPurchaseInfo purchaseInfo;
		if (purchaseSkuMap.TryGetValue(sku, out purchaseInfo)) {
			return purchaseInfo;
		}
		return null;
	}

	/// <summary>
	/// Null for a tab id that no item names, as opposed to an empty collection.
	/// </summary>
	public ShopItemCollection GetShopItemCollectionForTab(string tabId) {
		ShopItemCollection collection;
		if (tabMap.TryGetValue(tabId, out collection)) {
			return collection;
		}
		return null;
	}

	public RealCurrencyPurchaseInfo GetRealCurrencyPurchaseInfoForId(string id) {
		RealCurrencyPurchaseInfo result;
		if (realPurchaseIdMap.TryGetValue(id, out result)) {
			return result;
		}
		return null;
	}

	public VirtualCurrencyPurchaseInfo GetVirtualCurrencyPurchaseInfoForId(string id) {
		VirtualCurrencyPurchaseInfo result;
		if (virtualPurchaseIdMap.TryGetValue(id, out result)) {
			return result;
		}
		return null;
	}

	/// <summary>
	/// True whenever a live payload collection was injected; false when the optional dependency is
	/// absent.
	/// </summary>
	public bool SuccessfullyGatheredAllOnlinePurchases {
		get;
		private set;
	}
}

/// <summary>
/// Groups shop items by kind. The list properties cannot be reassigned, but the lists themselves
/// are filled by the database after construction.
/// </summary>
public class ShopItemCollection {
	public ShopItemCollection() {
		RealCurrencyInfos = new List<RealCurrencyPurchaseInfo>();
		VirtualCurrencyInfos = new List<VirtualCurrencyPurchaseInfo>();
		RewardedVideoInShopInfos = new List<RewardedVideoInShopInfo>();
	}
	public List<RealCurrencyPurchaseInfo> RealCurrencyInfos {
		get;
		private set;
	}
	public List<VirtualCurrencyPurchaseInfo> VirtualCurrencyInfos {
		get;
		private set;
	}
	public List<RewardedVideoInShopInfo> RewardedVideoInShopInfos {
		get;
		private set;
	}
}

/// <summary>
/// An immutable description of a rewarded-video shop entry, built through its Factory from a
/// Config. The title and description overrides are localized once, at construction.
/// </summary>
public class RewardedVideoInShopInfo {
	public class Config {
		public string Id;
		public IFixedRewards FixedRewards;
		public int Priority;
		public VideoAdCooldownType CooldownType;
		public Sprite AvatarOverride;
		public LocalizationPair TitleLocalizationOverride;
		public LocalizationPair DescriptionLocalizationOverride;
		public string ShopTab;
		public LiveDataConditional Conditional;
	}

	/// <summary>
	/// A Zenject factory: Create takes a Config, and the container supplies the other constructor
	/// arguments.
	/// </summary>
	public class Factory: Factory<Config, RewardedVideoInShopInfo> {
	}
		
	public RewardedVideoInShopInfo(
	    LocalizationService svc,
	    RenroRiaScriptableDatabase db,
	    Config config
    ) {
		Id = config.Id;
		FixedRewards = config.FixedRewards;
		Priority = config.Priority;
		AvatarOverride = config.AvatarOverride;
		CooldownType = config.CooldownType;
		ShopTab = config.ShopTab;
		Conditional = config.Conditional;

		// An invalid pair leaves the override null, so callers must treat null as no override.
		if (config.TitleLocalizationOverride.IsValid) {
			LocalizedTitleOverride = svc.GetLocalizedString(
				config.TitleLocalizationOverride.Key,
				config.TitleLocalizationOverride.Category.ToString()
			);
		}

		if (config.DescriptionLocalizationOverride.IsValid) {
			LocalizedDescriptionOverride = svc.GetLocalizedString(
				config.DescriptionLocalizationOverride.Key,
				config.DescriptionLocalizationOverride.Category.ToString()
			);
		}
	}

	public string Id {
		get;
		private set;
	}
	public string LocalizedTitleOverride {
		get;
		private set;
	}
	public string RemainingTime {
		get;
		private set;
	}
	public string LocalizedDescriptionOverride {
		get;
		private set;
	}
	public VideoAdCooldownType CooldownType {
		get;
		private set;
	}
	public int Priority {
		get;
		private set;
	}
	public IFixedRewards FixedRewards {
		get;
		private set;
	}
	public Sprite AvatarOverride {
		get;
		private set;
	}
	public string ShopTab {
		get;
		private set;
	}
	public LiveDataConditional Conditional {
		get;
		private set;
	}
}

/// <summary>
/// An immutable description of an item bought with in-game currency, built through its Factory. All
/// text overrides and the display cost are computed once in the constructor.
/// </summary>
public class VirtualCurrencyPurchaseInfo {
	public class Config {
		public string Id;
		public IFixedRewards FixedRewards;
		public CurrencyType CostType;
		public int CostAmount;
		public int Priority;
		public Sprite AvatarOverride;
		public LocalizationPair TitleLocalizationOverride;
		public LocalizationPair ShortDescriptionLocalizationOverride;
		public LocalizationPair DescriptionLocalizationOverride;
		public FeatureInfo FeatureInfo;	
		public string ShopTab;
		public LiveDataConditional Conditional;
	}

	public class Factory: Factory<Config, VirtualCurrencyPurchaseInfo> {
	}
		
	public VirtualCurrencyPurchaseInfo(
	    LocalizationService svc,
	    RenroRiaScriptableDatabase db,
	    Config config
    ) {
		Id = config.Id;
		FixedRewards = config.FixedRewards;
		CostType = config.CostType;
		CostAmount = config.CostAmount;
		Priority = config.Priority;
		AvatarOverride = config.AvatarOverride;
		FeatureInfo = config.FeatureInfo;
		ShopTab = config.ShopTab;
		Conditional = config.Conditional;

		if (config.TitleLocalizationOverride.IsValid) {
			LocalizedTitleOverride = svc.GetLocalizedString(
				config.TitleLocalizationOverride.Key,
				config.TitleLocalizationOverride.Category.ToString()
			);
		}

		if (config.DescriptionLocalizationOverride.IsValid) {
			LocalizedDescriptionOverride = svc.GetLocalizedString(
				config.DescriptionLocalizationOverride.Key,
				config.DescriptionLocalizationOverride.Category.ToString()
			);
		}

		if (config.ShortDescriptionLocalizationOverride.IsValid) {
			LocalizedShortDescriptionOverride = svc.GetLocalizedString(
				config.ShortDescriptionLocalizationOverride.Key,
				config.ShortDescriptionLocalizationOverride.Category.ToString()
			);
		}
			
		// BasicCurrency selects the BasicCurrency style and every other CostType selects
		// PremiumCurrency. For example, BasicCurrency with 50 gives
		// <style="BasicCurrency">50</style>.
		LocalizedCost = (CostType == CurrencyType.BasicCurrency ? "<style=\"BasicCurrency\">" : "<style=\"PremiumCurrency\">") + CostAmount.ToString() + "</style>";
    }

    public string Id {
        get;
        private set;
    }
    public string LocalizedTitleOverride {
        get;
        private set;
    }

    public string LocalizedCost {
        get;
        private set;
    }

    public string LocalizedDescriptionOverride {
        get;
        private set;
    }

    public string LocalizedShortDescriptionOverride {
        get;
        private set;
    }

    public int Priority {
        get;
        private set;
    }

    public CurrencyType CostType {
        get;
        private set;
    }
    public int CostAmount {
        get;
        private set;
    }
    public IFixedRewards FixedRewards {
        get;
        private set;
    }
    public Sprite AvatarOverride {
        get;
        private set;
    }
    public FeatureInfo FeatureInfo {
        get;
        private set;
    }
    public string ShopTab {
	    get;
	    private set;
    }

    public LiveDataConditional Conditional {
	    get;
	    private set;
    }
}

/// <summary>
/// A real-money purchase keyed by SKU. Its text overrides arrive already localized from the
/// database.
/// </summary>
public class RealCurrencyPurchaseInfo: ILocalPurchaseInfo {
	public RealCurrencyPurchaseInfo(
		string id,
		string sku,
		IFixedRewards fixedRewards,
		FeatureInfo featureInfo,
		int priority,
		string shopTab,
		Sprite avatarOverride,
		string descriptionOverride,
		string shortDescriptionOverride,
		string titleOverride,
		LiveDataConditional conditional
	) {
		Id = id;
		Sku = sku;
		FixedRewards = fixedRewards;
		FeatureInfo = featureInfo;
		Priority = priority;
		ShopTab = shopTab;
		AvatarOverride = avatarOverride;
		LocalizedDescriptionOverride = descriptionOverride;
		LocalizedShortDescriptionOverride = shortDescriptionOverride;
		LocalizedTitleOverride = titleOverride;
		Conditional = conditional;
	}
	public IFixedRewards FixedRewards {
		get;
		private set;
	}
	/// <summary>
	/// Every real-currency purchase reports itself as consumable.
	/// </summary>
	public PurchaseDurability Durability {
		get { return PurchaseDurability.Consumable; }
	}

    public string Id {
        get;
        private set;
    }
    public string Sku {
        get;
        private set;
    }
    public int Priority {
        get;
        private set;
    }
    public Sprite AvatarOverride {
        get;
        private set;
    }
    public string LocalizedDescriptionOverride {
        get;
        private set;
    }

    public string LocalizedShortDescriptionOverride {
        get;
        private set;
    }

    public string LocalizedTitleOverride {
        get;
        private set;
    }

    public FeatureInfo FeatureInfo {
        get;
        private set;
    }

    public string ShopTab {
	    get;
	    private set;
    }

	public LiveDataConditional Conditional {
		get;
		private set;
	}
}

/// <summary>
/// Display overrides and sorting priority for a featured item. Any locator or string may be null,
/// meaning no override.
/// </summary>
public class FeatureInfo {
	/// <summary>
	/// The banner comes before the avatar in the parameter list; swapping the two arguments would
	/// compile without error.
	/// </summary>
	public FeatureInfo(int priority, LiveDataConditional conditional, IAvatarLocator bannerOverride, IAvatarLocator avatarOverride, string titleOverride, string descriptionOverride) {
		Priority = priority;
		Conditional = conditional;
		AvatarOverride = avatarOverride;
		BannerOverride = bannerOverride;
		LocalizedTitleOverride = titleOverride;
		LocalizedDescriptionOverride = descriptionOverride;
	}
    public string LocalizedTitleOverride {
        get;
        private set;
    }
    public string LocalizedDescriptionOverride {
        get;
        private set;
    }
    public LiveDataConditional Conditional {
        get;
        private set;
    }
    public IAvatarLocator AvatarOverride {
        get;
        private set;
    }
    public IAvatarLocator BannerOverride {
        get;
        private set;
    }
    public int Priority {
        get;
        private set;
    }
}

/// <summary>
/// An editor-authored asset that the database loads from Resources or from payload bundles and
/// turns into a RealCurrencyPurchaseInfo.
/// </summary>
[CreateAssetMenu(menuName="Shop/MMM Real Currency Shop Item")]
public class MMMRealCurrencyShopItem: ScriptableObject {
	public string Id;
	public string Sku;
	/// <summary>
	/// When several items are flagged, the one loaded last becomes the default.
	/// </summary>
	public bool IsDefaultPurchase;
	public FixedRewardsScriptable FixedRewards;
	public int Priority;
	public Sprite AvatarOverride;
	public LocalizationPair TitleOverride;
	public LocalizationPair DescriptionOverride;
	public LocalizationPair ShortDescriptionOverride;
	/// <summary>
	/// Null keeps the item out of every tab collection while it still appears in the complete
	/// collection.
	/// </summary>
	public ShopTabScriptable InShopTab;
	public LiveDataConditional VisibleWhen;
}

/// <summary>
/// Authored asset for an in-game-currency item. Amount becomes CostAmount and is paid in CostType.
/// </summary>
[CreateAssetMenu(menuName="Shop/MMM Virtual Currency Shop Item")]
public class MMMVirtualCurrencyShopItem: ScriptableObject {
	public string Id;
	public CurrencyType CostType;
	public int Amount;
	public int Priority;
	public FixedRewardsScriptable FixedRewards;
	public Sprite AvatarOverride;
	public LocalizationPair TitleOverride;
	public LocalizationPair DescriptionOverride;
	public LocalizationPair ShortDescriptionOverride;
	public ShopTabScriptable InShopTab;
	public LiveDataConditional VisibleWhen;
}

/// <summary>
/// Authored feature entry. FeaturedItemId must equal a real or virtual purchase Id to take effect.
/// </summary>
[CreateAssetMenu(menuName="Shop/Shop Item Feature")]
public class MMMShopItemFeature: ScriptableObject {
	public string FeaturedItemId;
	public int SortingPriority;
	/// <summary>
	/// For payload features this names an asset in the payload's localization bundle; for Resources
	/// features it is resolved through the localization service.
	/// </summary>
	public string LocalizedBannerOverride;
	public Sprite AvatarOverride;
	public LocalizationPair TitleOverride;
	public LocalizationPair DescriptionOverride;
	public LiveDataConditional VisibleWhen;

	[Serializable]
	public struct RealCurrencyConfig {
		public string Sku;
	}
}
