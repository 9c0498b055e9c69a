using UnityEngine;

namespace DALRARA.SwitchBlade.LocalizationTools
{
    public class SystemLanguageMapper : ISystemLanguageMapper
    {
        public string DefaultLanguage
        {
            get { return "en"; }
        }

        public string LanguageCodeForSystemLanguage(SystemLanguage language)
        {
            switch (language)
            {
                case SystemLanguage.French: return "fr";
                case SystemLanguage.German: return "de";
                case SystemLanguage.Spanish: return "es";
                case SystemLanguage.Italian: return "it";
                case SystemLanguage.Portuguese: return "pt";
                case SystemLanguage.Russian: return "ru";
                case SystemLanguage.Japanese: return "ja";
                case SystemLanguage.Korean: return "ko";
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified: return "zh-hans";
                case SystemLanguage.ChineseTraditional: return "zh-hant";
                default: return DefaultLanguage;
            }
        }
    }
}
