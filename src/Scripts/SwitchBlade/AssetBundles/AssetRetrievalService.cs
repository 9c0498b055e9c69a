using System.IO;
using DALRARA.SwitchBlade.AssetBundles;
using UnityEngine;

public class AssetRetrievalServiceConfig
{
    public AssetRetrievalServiceConfig(string liveBundleRoot)
    {
        LiveBundleRoot = liveBundleRoot;
    }

    public string LiveBundleRoot { get; private set; }
}

public class AssetRetrievalService : IAssetRetrievalService
{
    private const string ResourcesFolder = "Resources/";

    private readonly AssetRetrievalServiceConfig config;
    private readonly LiveOpsPayloadCollection livePayloads;

    public AssetRetrievalService(AssetRetrievalServiceConfig config, [DALRARA.SwitchBlade.SwitchBladeInjectOptional] LiveOpsPayloadCollection livePayloads = null)
    {
        this.config = config;
        this.livePayloads = livePayloads;
    }

    public T LoadAssetFromWeakReference<T>(IWeakAssetReference assetRef) where T : Object
    {
        T asset = null;
        if (assetRef != null && assetRef.HasAssetPath)
        {
            asset = IsInLiveBundle(assetRef.AbsoluteAssetPath) ? LoadFromBundles<T>(assetRef.AbsoluteAssetPath) : Resources.Load<T>(ResourcesPath(assetRef.AbsoluteAssetPath));
        }
        if (asset == null)
        {
            Debug.LogError("AssetRetrievalService: could not find asset '" + (assetRef == null ? "null" : assetRef.AbsoluteAssetPath) + "'");
        }
        return asset;
    }

    public AssetAsyncLoadRequest LoadAssetFromWeakReferenceAsync<T>(IWeakAssetReference assetRef) where T : Object
    {
        if (assetRef != null && assetRef.HasAssetPath && !IsInLiveBundle(assetRef.AbsoluteAssetPath))
        {
            return new AssetAsyncLoadRequest(Resources.LoadAsync<T>(ResourcesPath(assetRef.AbsoluteAssetPath)));
        }
        return new AssetAsyncLoadRequest(LoadAssetFromWeakReference<T>(assetRef));
    }

    private bool IsInLiveBundle(string path)
    {
        return !string.IsNullOrEmpty(config.LiveBundleRoot) && path.Contains(config.LiveBundleRoot);
    }

    private T LoadFromBundles<T>(string path) where T : Object
    {
        if (livePayloads == null)
        {
            return null;
        }
        string assetName = Path.GetFileNameWithoutExtension(path);
        foreach (LiveOpsPayload payload in livePayloads.OrderedPayloads)
        {
            if (payload.MainBundle.Contains(assetName))
            {
                return payload.MainBundle.Load<T>(assetName);
            }
        }
        return null;
    }

    private static string ResourcesPath(string path)
    {
        int index = path.LastIndexOf(ResourcesFolder, System.StringComparison.Ordinal);
        string relative = index >= 0 ? path.Substring(index + ResourcesFolder.Length) : path;
        string extension = Path.GetExtension(relative);
        return extension.Length > 0 ? relative.Substring(0, relative.Length - extension.Length) : relative;
    }
}
