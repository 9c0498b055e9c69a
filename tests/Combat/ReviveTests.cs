using System.Linq;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;
using Xunit;

public class ReviveTests : EngineTest
{
    CombatSystem combat;
    GridBehaviour grid;

    IPromise<EncounterOutcome> LoseTheFirstTurn()
    {
        combat = BattleScene.QuickPlayBattle(out Zenject.SceneContext context);
        grid = (GridBehaviour)context.Container.Resolve<IGridAction>().GridManipulation;
        KillPlayerTeam();
        var outcome = combat.StartCombat();
        PlayUntil(() => Object.FindObjectOfType<RewardVideoModalDefeat>() != null || !outcome.IsPending());
        return outcome;
    }

    void KillPlayerTeam()
    {
        foreach (var character in combat.LeftTeamFacade.CombatTeam.GetAllCombatCharacters())
        {
            character.DamageCharacter(character.MaxHealth);
        }
    }

    void PlayUntil(System.Func<bool> done)
    {
        var timer = (MatchTimer)combat.LeftTeamFacade.MatchTimer;
        Engine.RunUntil(() =>
        {
            if (timer.TimeLeftNormalized.Current == 1f && !timer.TimerActive)
            {
                grid.RequestMove(grid.GetCell(0, 0), grid.GetCell(1, 0));
            }
            return done();
        }, 6000);
    }

    [Fact]
    public void AcceptingTheAdOnceRevivesTheTeamAndTheSecondDefeatIsALoss()
    {
        var outcome = LoseTheFirstTurn();
        var team = combat.LeftTeamFacade.CombatTeam;
        Assert.True(team.IsTeamDead());
        Assert.True(outcome.IsPending());

        Press(Object.FindObjectOfType<RewardVideoModalDefeat>().transform.Find("Watch"));
        Assert.False(team.IsTeamDead());
        Assert.Equal(team.CurrentCombatCharacter.MaxHealth, team.CurrentCombatCharacter.CurrentHealth.Current);
        Assert.Same(combat.RightTeamFacade, combat.CombatTurnManager.ActiveTeamFacade);
        Assert.True(outcome.IsPending());

        KillPlayerTeam();
        PlayUntil(() => !outcome.IsPending());
        Engine.Step();
        Assert.Null(Object.FindObjectOfType<RewardVideoModalDefeat>());
        Assert.Equal(EncounterOutcome.loss, outcome.Result);
    }

    [Fact]
    public void DecliningTheAdEndsTheBattleInALoss()
    {
        var outcome = LoseTheFirstTurn();
        Press(Object.FindObjectOfType<RewardVideoModalDefeat>().transform.Find("Decline"));
        Assert.True(combat.LeftTeamFacade.CombatTeam.IsTeamDead());
        Assert.Equal(EncounterOutcome.loss, outcome.Result);
    }
}
