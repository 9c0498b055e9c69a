using System.Collections.Generic;
using SwitchBlade.Online;
using UnityEngine;

public class MMMLocallyUsedCodesProvider : ILocallyUsedCodesProvider
{
	private const string PrefsKey = "MMM_LocallyUsedRedeemCodes";

	public bool IsCodeUsed(string code)
	{
		return UsedCodes().Contains(code);
	}

	public void MarkCodeUsed(string code)
	{
		HashSet<string> used = UsedCodes();
		if (used.Add(code))
		{
			PlayerPrefs.SetString(PrefsKey, string.Join(",", used));
			PlayerPrefs.Save();
		}
	}

	private static HashSet<string> UsedCodes()
	{
		string stored = PlayerPrefs.GetString(PrefsKey, string.Empty);
		return new HashSet<string>(stored.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries));
	}
}
