/*
 * Instant segment dealing base damage plus a per-level bonus, rounded down.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Promise;

public class DealLevelScaledDamageSegment : InstantSegment
{
	[SwitchBladeInject]
	private CharacterController characterSystem;

	int baseDamageAmount;
	float damageScalingPerLevel;
	DamageType damageType;

	public DealLevelScaledDamageSegment ( DamageType damageType, int baseDamageAmount, float damageScalingPerLevel, QueueSegmentInfo queueSegmentInfo )
		: base ( queueSegmentInfo )
	{
		this.baseDamageAmount = baseDamageAmount;
		this.damageType = damageType;
		this.damageScalingPerLevel = damageScalingPerLevel;
	}

    public override string SegmentName
    {
        get
        {
            return "Deal Level Scaled Damage: " + baseDamageAmount;
        }
    }

    public override void Run ()
	{
		// base + level × base × scaling: base 10, scaling 0.15 and level 3 give 10 + 4.5 = 14.5,
		// floored to 14.
		var totalDamage = baseDamageAmount + characterSystem.CombatCharacterInstance.Progress.Level.Current*( baseDamageAmount*damageScalingPerLevel);
		characterSystem.DealDamage ( damageType, Mathf.FloorToInt(totalDamage) );
	}
}
