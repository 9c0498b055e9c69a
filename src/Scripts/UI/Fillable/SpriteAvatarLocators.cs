/*
 * Supplies sprites to FillableSlotAvatarSprite through IAvatarLocator, each reporting a ready
 * sprite or an AssetAsyncLoadRequest with the other out value null. The Resources locator, and the
 * weak-reference locator in async mode, return a request; the localized, bundle and sprite
 * locators, and the weak-reference locator in sync mode, return a sprite directly. The caller
 * waits on a non-null request and otherwise uses the sprite.
 */
using DALRARA.SwitchBlade.AssetBundles;
using DALRARA.SwitchBlade.LocalizationTools;
using UnityEngine;

public class ResourceAvatarLocator : IAvatarLocator {
    public ResourceAvatarLocator(string path) {
        Path = path;
    }

    public string Path { get; private set; }

    public void LocateSprite(out Sprite spr, out AssetAsyncLoadRequest load) {
        spr = null;
        // The Resources load starts when this is called, not when the caller waits.
        load = new AssetAsyncLoadRequest(Resources.LoadAsync<Sprite>(Path));
    }
}

public class LocalizedResourceAvatarLocator : IAvatarLocator {
    public LocalizedResourceAvatarLocator(LocalizationService svc, string assetName) {
        this.svc = svc;
        this.AssetName = assetName;
    }

    public string AssetName { get; private set; }

    LocalizationService svc;

    public void LocateSprite(out Sprite spr, out AssetAsyncLoadRequest load) {
        // The explicit cast passes null through but throws if the resource is not a Sprite.
        spr = (Sprite)svc.GetLocalizedResource(AssetName, typeof(Sprite));
        load = null;
    }

}

public class BundleAvatarLocator : IAvatarLocator {
    public BundleAvatarLocator(ILiveOpsAssetBundle bundle, string assetName) {
        AssetName = assetName;
        Bundle = bundle;
    }

    public ILiveOpsAssetBundle Bundle { get; private set; }
    public string AssetName { get; private set; }

    public void LocateSprite(out Sprite spr, out AssetAsyncLoadRequest load) {
        spr = Bundle.Load<Sprite>(AssetName);
        load = null;
    }
}

public class SpriteAvatarLocator : IAvatarLocator {
    public SpriteAvatarLocator(Sprite sprite) {
        Sprite = sprite;
    }

    public Sprite Sprite { get; private set; }

    public void LocateSprite(out Sprite spr, out AssetAsyncLoadRequest load) {
        spr = Sprite;
        load = null;
    }
}

public class WeakAssetReferenceAvatarLocator : IAvatarLocator {
    IAssetRetrievalService assetRetrieval;
    /// <summary>
    /// Chooses between the async request and the immediate load in LocateSprite.
    /// </summary>
    bool async;

    public WeakAssetReferenceAvatarLocator(IWeakAssetReference weakAssetRef, IAssetRetrievalService assetRetrievalService, bool async=false) {
        WeakAssetReference = weakAssetRef;
        assetRetrieval = assetRetrievalService;
        this.async = async;
    }

    public IWeakAssetReference WeakAssetReference { get; private set; }

    public void LocateSprite(out Sprite spr, out AssetAsyncLoadRequest load) {
        // In async mode the sprite is null and the caller waits on the request instead.
        if(async) {
            spr = null;
            load = assetRetrieval.LoadAssetFromWeakReferenceAsync<Sprite>(WeakAssetReference);
        } else {
            load = null;
            spr = assetRetrieval.LoadAssetFromWeakReference<Sprite>(WeakAssetReference);
        }
    }
}
