using System.Collections.Generic;

namespace DALRARA.SwitchBlade.SaveLoad
{
	public interface IDictionaryBacked
	{
		IDictionary<string, object> BackingDictionary { get; }
	}
}
