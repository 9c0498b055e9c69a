/*
 * Instant segment whose damage is the TotalStatValue of the character's stat matching the damage
 * colour, multiplied by matchAmount.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Promise;

public class DealDamageStatBasedSegment : InstantSegment
{
	/// <summary>
	/// Not assigned in this class; Run relies on it being set through the SwitchBladeInject
	/// attribute.
	/// </summary>
	[SwitchBladeInject]
	private CharacterController characterSystem;

	int matchAmount;
	DamageType damageType;

	public DealDamageStatBasedSegment ( DamageType damageType, int matchAmount, QueueSegmentInfo queueSegmentInfo )
		: base ( queueSegmentInfo )
	{
		this.matchAmount = matchAmount;
		this.damageType = damageType;
	}

    public override string SegmentName
    {
        get
        {
            return "Deal Damage based off of match amount: " + matchAmount;
        }
    }

    public override void Run ()
	{
        CharacterStat matchStat = null;
        // Only Red, Green, Blue and Purple map to a stat. Any other damage type leaves matchStat
        // null, and no damage is dealt.
        if(damageType == DamageType.Red)
        {
            matchStat = characterSystem.CombatCharacterInstance.Stats.GetStat(CharacterStatType.RedStat);
        }
        else if( damageType == DamageType.Green) 
        {
            matchStat = characterSystem.CombatCharacterInstance.Stats.GetStat(CharacterStatType.GreenStat);
        }
        else if( damageType == DamageType.Blue)
        {
            matchStat = characterSystem.CombatCharacterInstance.Stats.GetStat(CharacterStatType.BlueStat);
        }
        else if( damageType == DamageType.Purple)
        {
            matchStat = characterSystem.CombatCharacterInstance.Stats.GetStat(CharacterStatType.PurpleStat);
        }
        
        if(matchStat != null)
        {
            // A stat total of 4 with matchAmount 3 deals 12.
            var damageAmount = matchStat.TotalStatValue * matchAmount;
            characterSystem.DealDamage(damageType, damageAmount);
        }
	}
}
