namespace DALRARA.SwitchBlade.LocalizationTools
{
    public class LocalizationLanguageProvider
    {
        private readonly ISystemLanguageMapper mapper;

        public LocalizationLanguageProvider(ILanguageService languageService, ISystemLanguageMapper mapper)
        {
            this.mapper = mapper;
            Language = mapper.LanguageCodeForSystemLanguage(languageService.Language);
        }

        public string Language { get; private set; }

        public string DefaultLanguage
        {
            get { return mapper.DefaultLanguage; }
        }
    }
}
