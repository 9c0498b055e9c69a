using System.Collections.Generic;
using System.Linq;
using DeltaDNA;
using UnityEngine;
using Xunit;
using Zenject;

public class BattleResultTests : EngineTest
{
    [Fact]
    public void TheResultPanelDoublesTheRewardsThroughTheVideoCountsThemDownAndTheBattleAndTeamAnalyticsAreSent()
    {
        MutableEncounterInstance encounter;
        DiContainer match = MatchBoot.QuickPlay(DataPath, out encounter);
        CombatSystem combat = match.Resolve<CombatSystem>();
        Inventory inventory = ProgramBoot.Scene("SceneBootstrap").Resolve<Inventory>();
        CollectedRewards rewards = null;
        match.Resolve<BattleEndManager>().OnBattleEndReward += (outcome, collected) => rewards = collected;
        int sent = DDNA.Instance.RecordedEvents.Count;
        BattleResultPanel result = null;
        MatchBoot.WinUntil(match, () => (result = Object.FindObjectOfType<BattleResultPanel>()) != null && result.IsFullyActive());
        int won = rewards.collectedCurrencyReward.Single(c => c.Type == CurrencyType.BasicCurrency).Amount;
        int coins = inventory.GetCurrency(CurrencyType.BasicCurrency);
        TMPro.TextMeshProUGUI coinText = result.GetComponentsInChildren<TMPro.TextMeshProUGUI>().First(t => t.text.Contains("BasicCurrency"));
        Assert.Equal("+ <style=\"BasicCurrency\">" + won + "</style>", coinText.text);

        Assert.True(result.rewardVideoButton.gameObject.activeSelf);
        Press(result.rewardVideoButton);
        Assert.Equal(coins + won, inventory.GetCurrency(CurrencyType.BasicCurrency));
        Assert.Equal("+ <style=\"BasicCurrency\">" + 2 * won + "</style>", coinText.text);
        Assert.False(result.rewardVideoButton.interactable);
        Press(result.Overlay);
        Engine.RunUntil(() => coinText.text == "+ <style=\"BasicCurrency\">0</style>", 300);
        Assert.Equal("+ <style=\"BasicCurrency\">0</style>", coinText.text);

        List<GameEvent> events = DDNA.Instance.RecordedEvents.Skip(sent).ToList();
        Assert.Equal("battleStart", events.First(e => e.Name == "battleEvent").Parameters["eventType"]);
        Dictionary<string, object> end = events.Last(e => e.Name == "battleEvent").Parameters;
        Assert.Equal("battleEnd", end["eventType"]);
        Assert.Equal("win", end["battleOutcome"]);
        Assert.Equal(rewards.collectedXpRewards.Values.Sum(), end["expGain"]);
        Assert.Equal(combat.CombatTurnManager.ObservableRoundNumber.Current, end["roundNumber"]);
        List<Dictionary<string, object>> teams = events.Where(e => e.Name == "battleTeamEvent").Select(e => e.Parameters).ToList();
        Assert.Equal(new object[] { "Player", "AI" }, teams.Select(t => t["teamType"]));
        Assert.All(teams, t => Assert.Equal("battleTeamSummary", t["eventType"]));
        Assert.Equal(0, teams[1]["remainingHP"]);
        Assert.Equal(combat.LeftTeamFacade.CombatTeam.GetAllCombatCharacters().Count(c => c.IsCharacterDead()), teams[0]["totalCharactersDead"]);
        Assert.Equal(encounter.LeftTeam.Characters[0].CharacterRecipe.Representation.CharacterBase.BaseID, teams[0]["teamSlot1BaseID"]);
        Dictionary<string, object> ad = events.Single(e => e.Name == "econCoreTransactionEvent" && "RewardedAd".Equals(e.Parameters["econOriginType"].ToString())).Parameters;
        Assert.Equal(won, ad["receivedCurrencyStandard"]);
        Assert.Equal(true, ad["addSuccessfullyWatched"]);
    }
}
