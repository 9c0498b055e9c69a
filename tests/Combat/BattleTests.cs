using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests : EngineTest
{
    [Fact]
    public void BattleFromAnEncounterBuildsBothTeamsThroughTheTeamFactory()
    {
        var bootstrap = BattleScene.Bootstrap();
        IEncounterInstance encounter = bootstrap.Resolve<EncounterFactoryDefault>().Create();
        var context = BattleScene.Build(bootstrap, encounter);
        var combat = context.Container.Resolve<CombatSystem>();

        Assert.Equal(encounter.LeftTeam.Characters.Count, combat.LeftTeamFacade.CombatTeam.GetAllCombatCharacters().Count());
        Assert.Equal(encounter.RightTeam.Characters.Count, combat.RightTeamFacade.CombatTeam.GetAllCombatCharacters().Count());
        Assert.Equal(TeamType.Player, combat.LeftTeamFacade.CombatTeam.TeamType);
        Assert.Equal(TeamType.AI, combat.RightTeamFacade.CombatTeam.TeamType);
        Assert.NotNull(combat.LeftTeamFacade.CombatTeam.CurrentCombatCharacter);
        Assert.False(combat.LeftTeamFacade.CombatTeam.IsTeamDead() || combat.RightTeamFacade.CombatTeam.IsTeamDead());
        Assert.True(combat.StartCombat().IsPending());
    }

    [Fact]
    public void AnIdlePlayerLosesTheBattleToTheAITurnsAttacks()
    {
        var combat = BattleScene.QuickPlayBattle(out Zenject.SceneContext context);

        var timer = (MatchTimer)combat.LeftTeamFacade.MatchTimer;

        var outcome = combat.StartCombat();
        Engine.RunUntil(() =>
        {
            RewardVideoModalDefeat modal = Object.FindObjectOfType<RewardVideoModalDefeat>();
            if (modal != null)
            {
                Press(modal.transform.Find("Decline"));
            }
            if (timer.TimeLeftNormalized.Current == 1f && !timer.TimerActive)
            {
                MatchBoot.Swipe(context.Container, 0, 0, 1, 0);
            }
            return !outcome.IsPending();
        }, 18000);

        Assert.True(outcome.IsResolved());
        Assert.Equal(EncounterOutcome.loss, outcome.Result);
        Assert.True(combat.LeftTeamFacade.CombatTeam.IsTeamDead());
        Assert.False(combat.RightTeamFacade.CombatTeam.IsTeamDead());
        Assert.True(combat.CombatTurnManager.ObservableRoundNumber.Current > 1);
    }
}
