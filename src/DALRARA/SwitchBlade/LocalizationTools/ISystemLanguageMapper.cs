using UnityEngine;

namespace DALRARA.SwitchBlade.LocalizationTools
{
    public interface ISystemLanguageMapper
    {
        string DefaultLanguage { get; }

        string LanguageCodeForSystemLanguage(SystemLanguage language);
    }
}
