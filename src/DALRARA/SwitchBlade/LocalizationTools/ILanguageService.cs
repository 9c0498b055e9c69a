using UnityEngine;

namespace DALRARA.SwitchBlade.LocalizationTools
{
    public interface ILanguageService
    {
        SystemLanguage Language { get; }
    }

    public class SystemLanguageService : ILanguageService
    {
        public SystemLanguage Language
        {
            get { return Application.systemLanguage; }
        }
    }

    public class OverriddenSystemLanguageService : ILanguageService
    {
        public OverriddenSystemLanguageService(SystemLanguage language)
        {
            Language = language;
        }

        public SystemLanguage Language { get; private set; }
    }
}
