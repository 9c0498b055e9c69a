using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AttackDamageTests : EngineTest
{
    [Fact]
    public void AnAttackDealsItsColourStatPerTileThroughTheDefenceUnlessDodged()
    {
        var bootstrap = BattleScene.Bootstrap();
        var combat = BattleScene.QuickPlay(bootstrap).Container.Resolve<CombatSystem>();
        combat.StartCombat();
        Engine.Step();
        var attacker = combat.LeftTeamFacade.CombatTeam.CurrentCharacterSystem;
        var defender = combat.RightTeamFacade.CombatTeam.CurrentCharacterSystem;
        var results = new List<CharacterController.DamageResult>();
        defender.OnCharacterTakesDamage += (result) => results.Add(result);
        var health = defender.CombatCharacterInstance.CurrentHealth.Current;
        var rhythm = attacker.AttackRhythmSystem;
        rhythm.RequestRunAttackAnimationLens();

        rhythm.AddAttack(new Attack(DamageType.Red, 3));
        Engine.RunUntil(() => results.Count > 0, 900);

        var total = attacker.CombatCharacterInstance.Stats.GetStat(CharacterStatType.RedStat).TotalStatValue * 3;
        Assert.Single(results);
        Assert.Equal(DamageType.Red, results[0].DamageType);
        Assert.True(results[0].DamageDealt > 0);
        Assert.Equal(Mathf.Max(0, total - results[0].DamageBlocked), results[0].DamageDealt);
        Assert.Equal(health - results[0].DamageDealt, defender.CombatCharacterInstance.CurrentHealth.Current);
        var defendingTeam = combat.RightTeamFacade.CombatTeam;
        Assert.Equal(defendingTeam.TotalMaxHealth - results[0].DamageDealt, defendingTeam.ObservableCurrentHealth.Current);

        Engine.RunUntil(() => rhythm.AttacksInQueue.Current == 0, 900);
        defender.CombatCharacterInstance.StatBag.DodgeChance.RequestModifier(1f);
        health = defender.CombatCharacterInstance.CurrentHealth.Current;
        rhythm.AddAttack(new Attack(DamageType.Red, 3));
        Engine.RunUntil(() => rhythm.AttacksInQueue.Current == 0, 900);
        Assert.Single(results);
        Assert.Equal(health, defender.CombatCharacterInstance.CurrentHealth.Current);
    }
}
