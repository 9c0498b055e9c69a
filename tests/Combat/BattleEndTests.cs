using System.IO;
using System.Linq;
using DeltaDNA;
using DALRARA.SwitchBlade.SaveLoad;
using Xunit;
using Zenject;

public class BattleEndTests : EngineTest
{
    static CombatSystem QuickPlayBattle(out DiContainer bootstrap, out IEncounterInstance encounter, out BattleEndManager battleEnd, out CombatCurrencyRewardManager bonus)
    {
        bootstrap = BattleScene.Bootstrap();
        encounter = bootstrap.Resolve<EncounterFactoryQuickPlay>().Create(new QuickPlayEncounterConfig { Difficulty = 1f, MaxOpponents = 1 });
        var context = BattleScene.Build(bootstrap, encounter);
        battleEnd = context.Container.Resolve<BattleEndManager>();
        bonus = context.Container.Resolve<CombatCurrencyRewardManager>();
        bonus.Initialize();
        return context.Container.Resolve<CombatSystem>();
    }

    static CombatResults Result(CombatSystem combat, IEncounterInstance encounter, EncounterOutcome outcome)
    {
        var player = combat.LeftTeamFacade.CombatTeam;
        var ai = combat.RightTeamFacade.CombatTeam;
        return new CombatResults
        {
            outcome = outcome,
            encounterInstance = encounter,
            winningTeam = outcome == EncounterOutcome.win ? player : ai,
            losingTeam = outcome == EncounterOutcome.win ? ai : player
        };
    }

    [Fact]
    public void TheDefeatRewardIsCollectedUnderOneSaveAndTheLossTransactionReported()
    {
        DiContainer bootstrap;
        IEncounterInstance encounter;
        BattleEndManager battleEnd;
        CombatCurrencyRewardManager bonus;
        var combat = QuickPlayBattle(out bootstrap, out encounter, out battleEnd, out bonus);
        string path = bootstrap.Resolve<ISaveStackConfigMapper>().SaveFilePath;
        var inventory = bootstrap.Resolve<Inventory>();
        var coins = inventory.GetCurrency(CurrencyType.BasicCurrency);
        foreach (var file in Directory.GetFiles(Path.GetDirectoryName(path), Path.GetFileName(path) + "*"))
        {
            File.Delete(file);
        }
        var sent = DDNA.Instance.RecordedEvents.Count;
        CollectedRewards rewards = null;
        battleEnd.OnBattleEndReward += (outcome, collected) => rewards = collected;

        battleEnd.StartBattleEnd(Result(combat, encounter, EncounterOutcome.loss));

        Assert.False(encounter.CompletionPromise.IsPending());
        var defeatCoins = rewards.collectedCurrencyReward.Single(c => c.Type == CurrencyType.BasicCurrency).Amount;
        Assert.True(defeatCoins > 0);
        Assert.Equal(coins + defeatCoins, inventory.GetCurrency(CurrencyType.BasicCurrency));
        Assert.True(File.Exists(path));
        Assert.False(File.Exists(path + ".bk2"));
        Assert.Equal(coins + defeatCoins, PlayerDataBoot.Start().Resolve<Inventory>().GetCurrency(CurrencyType.BasicCurrency));
        var core = DDNA.Instance.RecordedEvents[sent];
        Assert.Equal("econCoreTransactionEvent", core.Name);
        Assert.Equal("QuickPlayLoss", core.Parameters["econOriginType"].ToString());
        Assert.Equal(defeatCoins, core.Parameters["receivedCurrencyStandard"]);
        Assert.True(battleEnd.StartBattleEnd(Result(combat, encounter, EncounterOutcome.loss)).IsRejected());
    }

    [Fact]
    public void AWinCollectsTheEncounterRewardsWithTheBattlesBonusCurrency()
    {
        DiContainer bootstrap;
        IEncounterInstance encounter;
        BattleEndManager battleEnd;
        CombatCurrencyRewardManager bonus;
        var combat = QuickPlayBattle(out bootstrap, out encounter, out battleEnd, out bonus);
        var inventory = bootstrap.Resolve<Inventory>();
        var coins = inventory.GetCurrency(CurrencyType.BasicCurrency);
        var gems = inventory.GetCurrency(CurrencyType.PremiumCurrency);
        var fixedCoins = encounter.FixedRewards.CurrencyRewards.Where(c => c.Type == CurrencyType.BasicCurrency).Sum(c => c.Amount);
        var sent = DDNA.Instance.RecordedEvents.Count;
        CollectedRewards rewards = null;
        battleEnd.OnBattleEndReward += (outcome, collected) => rewards = collected;
        bonus.AddReward(CurrencyType.BasicCurrency, 7);
        bonus.AddReward(CurrencyType.PremiumCurrency, 3);

        battleEnd.StartBattleEnd(Result(combat, encounter, EncounterOutcome.win));

        Assert.Equal(EncounterOutcome.win, encounter.CompletionPromise.Result.Outcome);
        Assert.Equal(fixedCoins + 7, rewards.collectedCurrencyReward.Single(c => c.Type == CurrencyType.BasicCurrency).Amount);
        Assert.Equal(fixedCoins + 7, inventory.GetCurrency(CurrencyType.BasicCurrency) - coins);
        Assert.Equal(3, inventory.GetCurrency(CurrencyType.PremiumCurrency) - gems);
        Assert.Equal("QuickPlayWin", DDNA.Instance.RecordedEvents[sent].Parameters["econOriginType"].ToString());
    }
}
