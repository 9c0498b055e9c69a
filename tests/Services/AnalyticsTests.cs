using System.Linq;
using DALRARA.SwitchBlade.SaveLoad;
using DALRARA.SwitchBlade.AnalyticsService;
using DeltaDNA;
using UnityEngine;
using Xunit;
using Zenject;

public class AnalyticsTests : EngineTest
{
    [Fact]
    public void AnEventCarriesItsContextsParametersToDeltaDNA()
    {
        DiContainer bootstrap = PlayerDataBoot.Start();
        IAnalyticsEventContext global = bootstrap.Resolve<IAnalyticsEventContext>();
        int reads = 0;
        global.OnWillReadParameters += () => global.SetParam(MMMAnalyticsContexts.GlobalParams.NthBattle, (long)++reads);
        DiContainer battle = bootstrap.CreateSubContainer();
        MMMAnalyticsContextInstaller.Install(battle, MMMAnalyticsContexts.Battle.ContextName);
        battle.Resolve<IAnalyticsEventContext>().SetParam("gameMode", "quickplay");

        IAnalyticsEvent battleEvent = battle.Resolve<AnalyticsEventFactory>().Create(MMMAnalyticsEvents.Battle.EventName);
        battleEvent.SetParam(MMMAnalyticsEvents.Battle.ParamEventType, MMMAnalyticsEvents.Battle.EventTypeValue.Start);
        battleEvent.SetParam("gameMode", "override");
        battleEvent.Report();
        bootstrap.Resolve<AnalyticsEventFactory>().Create(MMMAnalyticsEvents.ScreenView).Report(false);

        GameEvent sent = DDNA.Instance.RecordedEvents[0];
        Assert.Equal("battleEvent", sent.Name);
        Assert.Equal("start", sent.Parameters["battleEventType"]);
        Assert.Equal("override", sent.Parameters["gameMode"]);
        Assert.Equal(1L, sent.Parameters["nthBattle"]);
        Assert.Equal("global", battleEvent.ParentContext.ParentContext.ContextName);
        GameEvent screen = DDNA.Instance.RecordedEvents[1];
        Assert.Equal("screenView", screen.Name);
        Assert.Empty(screen.Parameters);
        Assert.Equal(1, reads);
    }

    [Fact]
    public void AnEconTransactionIsReportedAsOneCoreEventAndOneEventPerItem()
    {
        DiContainer bootstrap = PlayerDataBoot.Start();
        bootstrap.Resolve<IAnalyticsEventContext>().SetParam(MMMAnalyticsContexts.GlobalParams.InTutorial, true);

        EconTransaction transaction = bootstrap.Resolve<EconTransactionFactory>().Create();
        transaction.ItemsReceived.Characters.Add(new EconTransaction.ItemCharacter("char_fire", "c1", 2, 5));
        transaction.ItemsReceived.AddPremiumCurrency(50);
        transaction.ItemsSpent.AddStandardCurrency(100);
        bootstrap.Resolve<IEconTransactionAnalyticsReporter>().ReportRewardedAdTransaction(transaction, "shop_video");

        var events = DDNA.Instance.RecordedEvents;
        Assert.Equal(5, events.Count);
        GameEvent core = events[0];
        Assert.Equal("econCoreTransactionEvent", core.Name);
        Assert.Equal(transaction.TransactionID, core.Parameters["econTransactionID"]);
        Assert.Equal(50, core.Parameters["receivedCurrencyPremium"]);
        Assert.Equal(100, core.Parameters["spentCurrencyStandard"]);
        Assert.Equal("shop_video", core.Parameters["adPlacementID"]);
        Assert.Equal(true, core.Parameters["inTutorial"]);
        Assert.All(events.Skip(1), e =>
        {
            Assert.Equal("econSubTransactionEvent", e.Name);
            Assert.Equal(transaction.TransactionID, e.Parameters["econTransactionID"]);
            Assert.False(e.Parameters.ContainsKey("inTutorial"));
        });
        Assert.Equal("char_fire", events[1].Parameters["characterBaseID"]);
        Assert.Equal(50, events[2].Parameters["currencyAmount"]);
        Assert.Equal("shop_video", events[3].Parameters["adPlacementID"]);
        Assert.Equal(100, events[4].Parameters["currencyAmount"]);
    }

    [Fact]
    public void GlobalAnalyticsAddsTheWalletTopCharactersAndTutorialState()
    {
        DiContainer bootstrap = PlayerDataBoot.Start();
        bootstrap.Resolve<GlobalAnalytics>();
        bootstrap.Resolve<DeltaDNAService>();
        Engine.Run(2);

        Inventory inventory = bootstrap.Resolve<Inventory>();
        bootstrap.Resolve<AnalyticsEventFactory>().Create(MMMAnalyticsEvents.ScreenView).Report();

        GameEvent sent = DDNA.Instance.RecordedEvents.Last();
        Assert.Equal(inventory.GetCurrency(CurrencyType.BasicCurrency), sent.Parameters["walletCurrencyStandard"]);
        Assert.Equal(inventory.GetCurrency(CurrencyType.PremiumCurrency), sent.Parameters["walletCurrencyPremium"]);
        Assert.Equal(inventory.GetNumOwnedCharacters(), sent.Parameters["numOwnedCharacters"]);
        Assert.Equal(1f, sent.Parameters["avgLevelTop4Characters"]);
        Assert.Equal(true, sent.Parameters["inTutorial"]);
    }

    [Fact]
    public void PersistedCountersSurviveARestart()
    {
        AnalyticsDataManager data = PlayerDataBoot.Start().Resolve<AnalyticsDataManager>();
        Assert.Equal(0, data.BattleID);
        Assert.Equal(0f, data.AverageTileMatchesPerRound);
        data.BattleID = 7;
        data.RecordBattleTileMatches(2, 9);
        data.RecordBattleTileMatches(2, 3);

        AnalyticsDataManager restarted = PlayerDataBoot.Start().Resolve<AnalyticsDataManager>();
        Assert.Equal(7, restarted.BattleID);
        Assert.Equal(3f, restarted.AverageTileMatchesPerRound);
    }
}
