/*
 * Maps every system language to English ("en"), which is also the default, so no other language
 * code is ever chosen.
 */
using UnityEngine;
using DALRARA.SwitchBlade.LocalizationTools;

public class MMMLanguageMapper : ISystemLanguageMapper {

	public static readonly string English = "en";

    public string DefaultLanguage 
    {
        get
        {
            return English;
        }
    }

    public string LanguageCodeForSystemLanguage(SystemLanguage language)
    {
        return DefaultLanguage;
    }
}
