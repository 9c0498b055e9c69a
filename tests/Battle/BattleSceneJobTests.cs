using UnityEngine;
using Xunit;
using Zenject;

public class BattleSceneJobTests : EngineTest
{
    [Fact]
    public void DebugChargesAbilitiesAndMayhemDamagesKillsGuardsAndFreezesTheTimer()
    {
        SceneContext context;
        var combat = BattleScene.QuickPlayBattle(out context);
        var facade = combat.LeftTeamFacade;
        var team = facade.CombatTeam;
        var debug = BattleHudPartsTests.Part<CombatDebugUI>(BattleHudPartsTests.PlayerSide(context));

        var tile = ScriptableObject.CreateInstance<MMMTileData>();
        tile.TileLogic = new GameObject("AbilityLogic");
        var ability = new BoardAbilityInstance.Factory().Create(team.CurrentAbilityPowerSystem, new CombatTurnTests.Ability { Tile = tile }, null, null);
        team.CurrentCombatCharacter.BoardAbilityInstances.Add(ability);
        debug.ChargeCharacter();
        Assert.Equal(ability.Cost, ability.CurrentPower);

        var mayhem = facade.MayhemSystemInformation.GetMayhemPoints().Current;
        debug.ChargeMayhem();
        Assert.True(facade.MayhemSystemInformation.GetMayhemPoints().Current > mayhem);

        var character = team.CurrentCombatCharacter;
        debug.DamageCharacter();
        Assert.Equal(character.MaxHealth - Mathf.FloorToInt(character.MaxHealth * 0.2f), character.CurrentHealth.Current);

        debug.GodMode();
        var health = character.CurrentHealth.Current;
        debug.KillCharacter();
        Assert.Equal(health, character.CurrentHealth.Current);
        debug.GodMode();
        debug.KillCharacter();
        Assert.Equal(0, character.CurrentHealth.Current);

        var timer = facade.MatchTimer;
        debug.ToggleFreezeTimer();
        Assert.False(timer.TimerActive);
        var left = timer.TimeLeftNormalized.Current;
        Engine.RunFor(1f);
        Assert.Equal(left, timer.TimeLeftNormalized.Current);
        debug.ToggleFreezeTimer();
        Assert.Equal(timer.TimeLeftNormalized.Current > 0f, timer.TimerActive);
    }
}
