using UnityEngine;

public class AssetAsyncLoadRequest : CustomYieldInstruction
{
    private readonly ResourceRequest resourceRequest;
    private readonly AssetBundleRequest bundleRequest;
    private readonly Object loaded;

    public AssetAsyncLoadRequest(ResourceRequest request)
    {
        resourceRequest = request;
    }

    public AssetAsyncLoadRequest(AssetBundleRequest request)
    {
        bundleRequest = request;
    }

    public AssetAsyncLoadRequest(Object loaded)
    {
        this.loaded = loaded;
    }

    public override bool keepWaiting
    {
        get { return !isDone; }
    }

    public bool isDone
    {
        get { return resourceRequest != null ? resourceRequest.isDone : bundleRequest == null || bundleRequest.isDone; }
    }

    public Object asset
    {
        get { return loaded != null ? loaded : resourceRequest != null ? resourceRequest.asset : bundleRequest != null ? bundleRequest.asset : null; }
    }

    public Object ReferencedAsset
    {
        get { return isDone ? asset : null; }
    }

    public Object[] allAssets
    {
        get { return bundleRequest != null ? bundleRequest.allAssets : new[] { asset }; }
    }
}
