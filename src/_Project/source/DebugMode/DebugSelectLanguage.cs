using UnityEngine;

public class DebugSelectLanguage : DebugSelectEnum<SystemLanguage>
{
	public SystemLanguage? LanguageOverride
	{
		get { return Selected; }
	}
}
