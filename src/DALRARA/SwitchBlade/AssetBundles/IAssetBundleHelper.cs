/*
 * Checks asynchronously whether a bundle is listed in the manifest, and loads bundles by name.
 */
using DALRARA.SwitchBlade.Util.Promise;

namespace DALRARA.SwitchBlade.AssetBundles
{
    public interface IAssetBundleHelper
    {
        IPromise<bool> IsBundleInManifest(string assetBundleName);
		IPromise<ILiveOpsAssetBundle> LoadBundleAsync(string assetBundleName);
    }
}
