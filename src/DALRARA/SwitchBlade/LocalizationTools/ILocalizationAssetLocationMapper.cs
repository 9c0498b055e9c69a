namespace DALRARA.SwitchBlade.LocalizationTools
{
    public interface ILocalizationAssetLocationMapper
    {
        string StringsPath(string language);

        string ResourcePath(string language, string assetName);
    }

    public class LocalizationMapper : ILocalizationAssetLocationMapper
    {
        private readonly string root;

        public LocalizationMapper(string root)
        {
            this.root = root.TrimEnd('/');
        }

        public string StringsPath(string language)
        {
            return ResourcePath(language, "strings");
        }

        public string ResourcePath(string language, string assetName)
        {
            return root + "/" + language + "/" + assetName;
        }
    }
}
