using DALRARA.SwitchBlade.Util.Promise;

public class WeaponAnimationSegment : BaseSegment, IQueueSegment
{
	ICombatWeaponProvider weaponProvider;
	IStringConstructor animationNameConstructor;
	bool finishImmediately;
	Deferred segmentFinished = new Deferred();

	public WeaponAnimationSegment(ICombatWeaponProvider weaponProvider, IStringConstructor animationNameConstructor, bool finishImmediately, QueueSegmentInfo queueSegmentInfo)
		: base(queueSegmentInfo)
	{
		this.weaponProvider = weaponProvider;
		this.animationNameConstructor = animationNameConstructor;
		this.finishImmediately = finishImmediately;
	}

	public string SegmentName
	{
		get
		{
			return "WeaponAnimationSegment";
		}
	}

	public IPromise SegmentFinished
	{
		get
		{
			return segmentFinished;
		}
	}

	public void StartSegment()
	{
		var weapon = weaponProvider.CombatWeapon;
		if (weapon == null)
		{
			segmentFinished.Resolve();
			return;
		}
		var animationFinished = weapon.PreformAnimationState(animationNameConstructor.GenerateString());
		if (finishImmediately)
		{
			segmentFinished.Resolve();
		}
		else
		{
			var finished = segmentFinished;
			animationFinished.Done(() =>
			{
				if (finished.IsPending())
				{
					finished.Resolve();
				}
			});
		}
	}

	public void StopSegment()
	{
		if (weaponProvider.CombatWeapon != null)
		{
			weaponProvider.CombatWeapon.StopAllAnimation();
		}
	}

	public void RegenerateSegment()
	{
		segmentFinished = new Deferred();
	}
}
