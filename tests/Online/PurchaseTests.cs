using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.IAP;
using DALRARA.SwitchBlade.LocalizationTools;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Zenject;

public class PurchaseTests : EngineTest
{
    private const string SmallGems = "com.dalrara.renroria.iap.gems_small";
    private const string LargeGems = "com.dalrara.renroria.iap.gems_large";

    public PurchaseTests()
    {
        UnityPurchasing.Reset();
    }

    private static DiContainer Boot()
    {
        var container = PlayerDataBoot.Start();
        container.Resolve<UnityPurchaseService>();
        return container;
    }

    [Fact]
    public void CatalogueIsBuiltFromTheShopData()
    {
        var database = Boot().Resolve<MMMPurchaseDatabase>();

        Assert.Equal("gems_large", database.GetRealCurrencyPurchaseInfoForSku(LargeGems).Id);
        Assert.Equal(LargeGems, database.GetRealCurrencyPurchaseInfoForId("gems_large").Sku);
        Assert.Equal(SmallGems, database.GetDefaultPurchaseInfo().Sku);
        Assert.Null(database.GetLocalPurchaseInfoForSku("com.dalrara.renroria.iap.unknown"));
        Assert.Equal(new[] { LargeGems, SmallGems }, database.AllAvailableLocalPurchaseInfos.Select(p => p.Sku).OrderBy(s => s));

        var coinsPack = database.GetVirtualCurrencyPurchaseInfoForId("coins_pack");
        Assert.Equal(CurrencyType.PremiumCurrency, coinsPack.CostType);
        Assert.Equal(50, coinsPack.CostAmount);
        Assert.Equal("<style=\"PremiumCurrency\">50</style>", coinsPack.LocalizedCost);

        Assert.Equal(2, database.GetShopItemCollectionForTab("gems").RealCurrencyInfos.Count);
        var coins = database.GetShopItemCollectionForTab("coins");
        Assert.Equal("coins_pack", coins.VirtualCurrencyInfos.Single().Id);
        Assert.Equal(VideoAdCooldownType.CoinRewardCooldown, coins.RewardedVideoInShopInfos.Single().CooldownType);
        Assert.Null(database.GetShopItemCollectionForTab("nope"));
    }

    [Fact]
    public void PurchaseInstallerGivesProductInfoForEverySku()
    {
        var container = Boot();
        Engine.Run(2);
        var installer = new GameObject("Shop").AddComponent<MMMPurchaseInstaller>();
        container.Inject(installer);
        installer.InstallBindings();

        var info = container.Resolve<IPromise<IList<IPurchasableProduct>>>();
        Assert.True(info.IsResolved());
        Assert.Equal(new[] { LargeGems, SmallGems }, info.Result.Select(p => p.Sku).OrderBy(s => s));
        Assert.All(info.Result, p => Assert.Equal("USD", p.ISOCurrencyCode));
    }

    [Fact]
    public void OfflinePurchaseServiceGrantsListsAndRefusesAfterItsDelay()
    {
        var container = Boot();
        var inventory = container.Resolve<Inventory>();
        var offline = container.InstantiateComponentOnNewGameObject<OfflinePurchaseService>();
        int premium = inventory.GetCurrency(CurrencyType.PremiumCurrency);

        IPromise bought = offline.TryPurchaseWithSku(SmallGems);
        IPromise<IList<IPurchasableProduct>> listed = offline.InfoForSkus(new List<string> { SmallGems, "com.dalrara.renroria.iap.unknown" });
        Assert.True(bought.IsPending());
        Engine.RunFor(offline.PurchaseDelay + 0.1f);
        Assert.True(bought.IsResolved());
        Assert.True(offline.IsSkuPurchasedInLocalCache(SmallGems));
        Assert.Equal(premium + 100, inventory.GetCurrency(CurrencyType.PremiumCurrency));
        Assert.Equal(SmallGems, listed.Result.Single().Sku);

        offline.AllowPurchase = false;
        IPromise refused = offline.TryPurchaseWithSku(LargeGems);
        Engine.RunFor(offline.PurchaseDelay + 0.1f);
        Assert.True(refused.IsRejected());
        Assert.False(offline.IsSkuPurchasedInLocalCache(LargeGems));
        Assert.Equal(premium + 100, inventory.GetCurrency(CurrencyType.PremiumCurrency));
    }
}
