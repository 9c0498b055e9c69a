using System;

namespace DALRARA.SwitchBlade.Util
{
	public interface IDescriptionSource
	{
		string Description { get; }

		event Action<string> OnUpdate;
	}
}
