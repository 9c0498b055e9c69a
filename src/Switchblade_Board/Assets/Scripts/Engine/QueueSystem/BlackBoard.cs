using System.Collections.Generic;

public class BlackBoard
{
	Dictionary<string, object> entries = new Dictionary<string, object>();

	public void Store(string id, object value)
	{
		entries[id] = value;
	}
}
