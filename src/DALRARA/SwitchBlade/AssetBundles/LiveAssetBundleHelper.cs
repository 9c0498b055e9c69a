using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;

namespace DALRARA.SwitchBlade.AssetBundles
{
    public class LiveAssetBundleHelper : MonoBehaviour, IAssetBundleHelper
    {
        public const string BundleListName = "bundles.json";

        [Serializable]
        public class BundleList
        {
            public string[] bundles;
        }

        [SwitchBladeInject("cdnUrl")]
        private string cdnUrl;

        [SwitchBladeInject("activeVariants")]
        private string[] activeVariants;

        [SwitchBladeInjectOptional("cdnHeaders")]
        private Dictionary<string, string> extraHeaders;

        [SwitchBladeInject]
        private DateTime requestTime;

        private Deferred<HashSet<string>> bundleList;
        private readonly Dictionary<string, Deferred<ILiveOpsAssetBundle>> loads = new Dictionary<string, Deferred<ILiveOpsAssetBundle>>();

        public IPromise<bool> IsBundleInManifest(string assetBundleName)
        {
            return ListBundles().ThenResolveWith(names => ChooseVariant(names, assetBundleName) != null);
        }

        public IPromise<ILiveOpsAssetBundle> LoadBundleAsync(string assetBundleName)
        {
            Deferred<ILiveOpsAssetBundle> deferred;
            if (loads.TryGetValue(assetBundleName, out deferred))
            {
                return deferred;
            }
            deferred = new Deferred<ILiveOpsAssetBundle>();
            loads[assetBundleName] = deferred;
            ListBundles()
                .Done(names =>
                {
                    string chosen = ChooseVariant(names, assetBundleName);
                    if (chosen == null)
                    {
                        deferred.Reject(new Exception("Asset bundle '" + assetBundleName + "' is not on the CDN"));
                        return;
                    }
                    StartCoroutine(Download(chosen, deferred));
                })
                .Fail(error => deferred.Reject(error));
            return deferred;
        }

        private string ChooseVariant(HashSet<string> names, string assetBundleName)
        {
            foreach (string variant in activeVariants ?? new string[0])
            {
                if (names.Contains(assetBundleName + "." + variant))
                {
                    return assetBundleName + "." + variant;
                }
            }
            return names.Contains(assetBundleName) ? assetBundleName : null;
        }

        private IPromise<HashSet<string>> ListBundles()
        {
            if (bundleList == null)
            {
                bundleList = new Deferred<HashSet<string>>();
                StartCoroutine(DownloadBundleList(bundleList));
            }
            return bundleList;
        }

        private IEnumerator DownloadBundleList(Deferred<HashSet<string>> deferred)
        {
            var download = new WWW(cdnUrl + BundleListName + "?t=" + requestTime.ToString("yyyyMMddHH"), null, extraHeaders);
            yield return download;
            if (!string.IsNullOrEmpty(download.error))
            {
                deferred.Reject(new Exception("Asset bundle list download failed with error: " + download.error));
                yield break;
            }
            BundleList list;
            try
            {
                list = JsonUtility.FromJson<BundleList>(download.text);
            }
            catch (Exception e)
            {
                deferred.Reject(new Exception("Parsing the asset bundle list failed", e));
                yield break;
            }
            deferred.Resolve(new HashSet<string>((list.bundles ?? new string[0]).Select(b => b.ToLowerInvariant())));
        }

        private IEnumerator Download(string bundleName, Deferred<ILiveOpsAssetBundle> deferred)
        {
            var download = new WWW(cdnUrl + bundleName, null, extraHeaders);
            yield return download;
            AssetBundle bundle = string.IsNullOrEmpty(download.error) ? download.assetBundle : null;
            if (bundle == null)
            {
                deferred.Reject(new Exception("Asset bundle '" + bundleName + "' download failed: " + (download.error ?? "not a bundle")));
                yield break;
            }
            deferred.Resolve(new LiveOpsAssetBundle(bundle));
        }
    }
}
