using System.Collections.Generic;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;
using Xunit;
using Zenject;

public class RewardSequenceTests : MenuTest
{
    [Fact]
    public void CoinRewardSequenceReleasesTheHudHoldsAndResolvesAtTheEnd()
    {
        var errors = new List<string>();
        Application.logMessageReceived += (m, st, t) => { if (t == LogType.Exception || t == LogType.Error) errors.Add(m + st); };
        var container = Menu(out Inventory inventory);
        int wallet = inventory.GetCurrency(CurrencyType.BasicCurrency);

        var rewards = new CollectedRewards();
        rewards.collectedCurrencyReward.Add(new Currency(CurrencyType.BasicCurrency, 100));
        IPromise done = container.Resolve<SequencePanelService>().RewardSequence(rewards);
        Assert.Equal((wallet - 100).ToString(), HudAmount(container, "Coins"));
        Assert.True(done.IsPending());
        Engine.RunUntil(() => !done.IsPending(), 600);
        Assert.True(errors.Count == 0, string.Join("\n", errors));
        Assert.True(!done.IsPending());
        Assert.True(done.IsResolved());
        Assert.True(Engine.RunUntil(() => HudAmount(container, "Coins") == wallet.ToString(), 300));
    }
}
