using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;

public abstract class TutorialRequirement
{
	protected TutorialRequirement(ITutorialRequirementDescriptor descriptor)
	{
		Descriptor = descriptor;
	}

	public ITutorialRequirementDescriptor Descriptor { get; private set; }
	public IObservableValue<bool> IsSatisfied { get { return isSatisfied; } }
	public IObservableValue<bool> IsAvailable { get { return isAvailable; } }

	public abstract void UpdateSatisfaction();

	protected abstract void DoSatisfy();

	public void ForceSatisfy()
	{
		DoSatisfy();
		UpdateSatisfaction();
	}

	public IList<TutorialBeg> GetAllActiveBegs()
	{
		if (!isAvailable.Current || isSatisfied.Current)
		{
			return new List<TutorialBeg>();
		}
		return begs.AsReadOnly();
	}

	public T GetBeg<T>() where T : TutorialBeg
	{
		foreach (var beg in GetAllActiveBegs())
		{
			var found = beg as T;
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	protected void AddBeg(TutorialBeg beg)
	{
		begs.Add(beg);
	}

	protected void SetAvailable()
	{
		isAvailable.UpdateValue(true);
	}

	protected void SetSatisfied()
	{
		isSatisfied.UpdateValue(true);
	}

	protected void SetUnsatisfied()
	{
		isSatisfied.UpdateValue(false);
	}

	private readonly List<TutorialBeg> begs = new List<TutorialBeg>();
	private readonly ObservableStruct<bool> isSatisfied = new ObservableStruct<bool>(false);
	private readonly ObservableStruct<bool> isAvailable = new ObservableStruct<bool>(false);
}
