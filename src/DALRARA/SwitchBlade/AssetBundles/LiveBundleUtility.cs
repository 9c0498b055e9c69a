/*
 * Path roots for localization and live-ops config bundles, plus a private pair of bundle name and
 * variant; only the localization root ends in a slash.
 */
using DALRARA.SwitchBlade.FilesystemService;

namespace DALRARA.SwitchBlade.AssetBundles
{
    public static class LiveBundleUtility
    {
        public const string LocalizationRoot = "Localization/";
        public const string LiveOpsRoot = "LiveOps/LiveConfigs";

        private struct AssetBundleInfo
        {
            public string AssetBundleName;
            public string AssetBundleVariant;
        }
    }
}
