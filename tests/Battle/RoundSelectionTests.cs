using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using UnityEngine;
using Xunit;
using Zenject;

public class RoundSelectionTests : EngineTest
{
    [Fact]
    public void ThePlayersRoundSelectionIsInDuringTheTurnAndDestroyedOnceItHasAnimatedOutAfterTheBoardMoves()
    {
        SceneContext context;
        var combat = BattleScene.QuickPlayBattle(out context);
        var player = (CharacterTurnController)combat.LeftTeamFacade.CharacterTurnControl;

        player.PrepareTurnAction();
        CombatPlayerRoundSelectionUI round = null;
        Assert.True(Engine.RunUntil(() => (round = Object.FindObjectOfType<CombatPlayerRoundSelectionUI>()) != null, 300));
        Engine.RunFor(0.5f);
        var animator = round.GetComponent<Animator>();
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("CombatSelectioUIIn"));

        MatchBoot.Swipe(context.Container, 0, 0, 1, 0);
        Assert.True(Engine.RunUntil(() => animator.GetCurrentAnimatorStateInfo(0).IsName("CombatSelectionUIOut"), 300));
        Assert.NotNull(Object.FindObjectOfType<CombatPlayerRoundSelectionUI>());
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<CombatPlayerRoundSelectionUI>() == null, 300));
    }
}
