namespace DALRARA.SwitchBlade.Util.AnimParameters
{
	public enum LimitAnimParameterType
	{
		Bool,
		Trigger,
	}
}
