using UnityEngine;
using Xunit;
using Zenject;

public class ReviveTests : EngineTest
{
    MutableEncounterInstance encounter;
    DiContainer match;
    Transform debug;

    // Quick play whose player team the debug panel's kill-team strikes down as the battle starts, played until the revive offer.
    RewardVideoModalDefeat LoseTheFirstTurn()
    {
        match = MatchBoot.QuickPlay(DataPath, out encounter);
        debug = match.Resolve<CombatDebug>().transform;
        match.Resolve<CombatDirector>().OnBattleStart += () =>
        {
            Press(debug.parent.Find("Toggle"));
            Press(debug.Find("Player/KillTeam"));
        };
        MatchBoot.WinUntil(match, () => Object.FindObjectOfType<RewardVideoModalDefeat>() != null);
        return Object.FindObjectOfType<RewardVideoModalDefeat>();
    }

    string Result()
    {
        BattleResultPanel result = null;
        MatchBoot.WinUntil(match, () => (result = Object.FindObjectOfType<BattleResultPanel>()) != null && result.IsFullyActive());
        return result.ResultText.text;
    }

    [Fact]
    public void AcceptingTheAdOnceRevivesTheTeamAndTheSecondDefeatIsALoss()
    {
        var modal = LoseTheFirstTurn();
        var combat = match.Resolve<CombatSystem>();
        var team = combat.LeftTeamFacade.CombatTeam;
        Assert.True(team.IsTeamDead());

        Press(modal.transform.Find("Watch"));
        Assert.False(team.IsTeamDead());
        Assert.Equal(team.CurrentCombatCharacter.MaxHealth, team.CurrentCombatCharacter.CurrentHealth.Current);
        Assert.Same(combat.RightTeamFacade, combat.CombatTurnManager.ActiveTeamFacade);
        Assert.True(encounter.CompletionPromise.IsPending());

        Press(debug.Find("Player/KillTeam"));
        Assert.Equal("DEFEAT", Result());
        Assert.Null(Object.FindObjectOfType<RewardVideoModalDefeat>());
        Assert.Equal(EncounterOutcome.loss, encounter.CompletionPromise.Result.Outcome);
    }

    [Fact]
    public void DecliningTheAdEndsTheBattleInADefeat()
    {
        Press(LoseTheFirstTurn().transform.Find("Decline"));
        Assert.Equal("DEFEAT", Result());
        Assert.Equal(EncounterOutcome.loss, encounter.CompletionPromise.Result.Outcome);
    }
}
