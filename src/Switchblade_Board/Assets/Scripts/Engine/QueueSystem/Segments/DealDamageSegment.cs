/*
 * Instant segment that deals a fixed amount of one damage type through a CharacterController.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Promise;

public class DealDamageSegment : InstantSegment
{
	/// <summary>
	/// Not assigned in this class; Run relies on it being set through the SwitchBladeInject
	/// attribute.
	/// </summary>
	[SwitchBladeInject]
	private CharacterController characterSystem;

	int damageAmount;
	DamageType damageType;

	public DealDamageSegment ( DamageType damageType,int damageAmount, QueueSegmentInfo queueSegmentInfo )
		: base ( queueSegmentInfo )
	{
		this.damageAmount = damageAmount;
		this.damageType = damageType;
	}

	public override string SegmentName
	{
		get
		{
			return "Deal Damage: " + damageAmount;
		}
	}

	public override void Run ()
	{
		characterSystem.DealDamage ( damageType, damageAmount );
	}
}
