using UnityEngine;
using Xunit;
using Zenject;

public class BattleSceneJobTests : EngineTest
{
    [Fact]
    public void DebugButtonsChargeAbilitiesAndMayhemDamageKillGuardFreezeTheTimerAndKillTheEnemyTeamToWin()
    {
        SceneContext context;
        var combat = BattleScene.QuickPlayBattle(out context);
        var facade = combat.LeftTeamFacade;
        var team = facade.CombatTeam;
        var debug = context.Container.Resolve<CombatDebug>().transform;
        Assert.False(debug.gameObject.activeSelf);
        Press(debug.parent.Find("Toggle"));
        System.Action<string> press = button => Press(debug.Find(button));

        var tile = ScriptableObject.CreateInstance<MMMTileData>();
        tile.TileLogic = new GameObject("AbilityLogic");
        var ability = new BoardAbilityInstance.Factory().Create(team.CurrentAbilityPowerSystem, new CombatTurnTests.Ability { Tile = tile }, null, null);
        team.CurrentCombatCharacter.BoardAbilityInstances.Add(ability);
        press("Player/ChargeCharacter");
        Assert.Equal(ability.Cost, ability.CurrentPower);

        var mayhem = facade.MayhemSystemInformation.GetMayhemPoints().Current;
        press("Player/ChargeMayhem");
        Assert.True(facade.MayhemSystemInformation.GetMayhemPoints().Current > mayhem);

        var character = team.CurrentCombatCharacter;
        press("Player/DamageCharacter");
        Assert.Equal(character.MaxHealth - Mathf.FloorToInt(character.MaxHealth * 0.2f), character.CurrentHealth.Current);

        press("Player/GodMode");
        var health = character.CurrentHealth.Current;
        press("Player/KillCharacter");
        Assert.Equal(health, character.CurrentHealth.Current);
        press("Player/GodMode");
        press("Player/KillCharacter");
        Assert.Equal(0, character.CurrentHealth.Current);

        var timer = facade.MatchTimer;
        press("Player/ToggleFreezeTimer");
        Assert.False(timer.TimerActive);
        var left = timer.TimeLeftNormalized.Current;
        Engine.RunFor(1f);
        Assert.Equal(left, timer.TimeLeftNormalized.Current);
        press("Player/ToggleFreezeTimer");
        Assert.Equal(timer.TimeLeftNormalized.Current > 0f, timer.TimerActive);

        var outcome = combat.StartCombat();
        press("Enemy/KillTeam");
        Assert.True(Engine.RunUntil(() =>
        {
            MatchBoot.Drag(context.Container, Time.frameCount % 10);
            return !outcome.IsPending();
        }, 900));
        Input.SetTouches();
        Assert.Equal(EncounterOutcome.win, outcome.Result);
    }
}
