using Xunit;

public class StatBagTests
{
    [Fact]
    public void BattleTeamAndFighterBagsInheritMultipliersAndFlatBonuses()
    {
        var battle = new StatBag(null);
        var team = new StatBag(battle);
        var fighter = new StatBag(team);
        var changes = 0;
        fighter.DamageDealtDistortion.OnValueChanged += () => changes++;

        var encounterBoost = battle.DamageDealtDistortion.RequestModifier(2f);
        var teamDebuff = team.DamageDealtDistortion.RequestModifier(0.5f);
        var rage = fighter.DamageDealtDistortion.RequestModifier(1.5f);
        Assert.Equal(1.5f, fighter.DamageDealtDistortion.Current);
        Assert.Equal(1f, team.DamageDealtDistortion.Current);

        teamDebuff.SetData(1f);
        Assert.Equal(3f, fighter.DamageDealtDistortion.Current);
        encounterBoost.Finish();
        Assert.Equal(1.5f, fighter.DamageDealtDistortion.Current);
        rage.Finish();
        Assert.Equal(1f, fighter.DamageDealtDistortion.Current);
        Assert.Equal(6, changes);

        var teamDodge = team.DodgeChance.RequestModifier(0.1f);
        fighter.DodgeChance.RequestModifier(0.25f);
        Assert.Equal(0.35f, fighter.DodgeChance.Current, 5);
        Assert.Equal(0f, battle.DodgeChance.Current);
        teamDodge.Finish();
        Assert.Equal(0.25f, fighter.DodgeChance.Current, 5);
        Assert.Equal(1f, new StatBag().CharacterScale.Current);
    }
}
