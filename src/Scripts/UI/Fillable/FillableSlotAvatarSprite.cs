/*
 * Shows a pooled UI Image avatar whose sprite comes from a Resources path or from an
 * IAvatarLocator, then fades it in. Each Configure overload stores one source and clears the
 * other, then calls Reconfigure, which cancels any running load, stretches the object over the
 * parent and starts loading if enabled. InitializedThenEnabled chooses the coroutine, preferring
 * the path when set and otherwise using the locator. ReturnToPool cancels loading, resets the
 * image's colour, sprite and material, and releases the instance.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.AssetBundles;
using DALRARA.SwitchBlade.LocalizationTools;
using DALRARA.SwitchBlade.Util;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class FillableSlotAvatarSprite : SwitchBladeInitializableBehaviour, IFillableSlotAvatar {
	public Image avatarImage;

	private ResourceRequest resourceRequest;

	public float fadeInTime = 2f;
	private string assetPath = string.Empty;
	/// <summary>
	/// The locator source; null whenever a path is configured.
	/// </summary>
	private IAvatarLocator sprite;

	[SwitchBladeInject]
	private PoolingService pool;
	[SwitchBladeInject]
	private ResourcesService resourcesService;


	private Coroutine asyncLoadSprite;

	private bool fullyActive = false;

	public bool FullyLoaded {
		get {
			return this.fullyActive;
		}
	}

	protected override void InitializedThenEnabled() {
		// The path is checked first; asyncLoadSprite keeps one coroutine at a time.
		if(assetPath != string.Empty) {
            if(asyncLoadSprite == null) {
                asyncLoadSprite = StartCoroutine(AsynSetupSpine(this.assetPath));
            }
		} else if (sprite != null) {
			if(asyncLoadSprite == null) {
				asyncLoadSprite = StartCoroutine(AsynSetupSprite(this.sprite));
			}
		}
	}

	public void Configure(IAvatarLocator sprite, RectTransform parent, bool preserveAspect) {
		this.sprite = sprite;
		this.assetPath = string.Empty;
        this.avatarImage.preserveAspect = preserveAspect;
        Reconfigure(parent);
	}

	public void Configure(string assetPath, RectTransform parent, bool preserveAspect) {
		this.sprite = null;
		this.assetPath = assetPath;
        this.avatarImage.preserveAspect = preserveAspect;
        Reconfigure(parent);
	}

    private void Reconfigure(RectTransform parent) {
        // Cancelling first stops an earlier coroutine from assigning its sprite after the source
        // has changed.
        CancelAsyncLoad();
        fullyActive = false;

        transform.SetParent(parent, false);
        transform.localScale = Vector3.one;	
		
		RectTransform rect = GetComponent<RectTransform>();
		if(rect != null) {
            rect.anchorMax = Vector3.one;
            rect.offsetMax = rect.offsetMin = rect.anchorMin = Vector3.zero;
		}
		
		if(isActiveAndEnabled) {
			InitializedThenEnabled();
		}
	}

	public void SetSpriteColor(Color SetTo) {
		// Keeps the current alpha so a fade in progress is not disturbed.
		avatarImage.color = new Color(SetTo.r, SetTo.g, SetTo.b,avatarImage.color.a);
	}

	private IEnumerator AsynSetupSprite(IAvatarLocator locator) {
        avatarImage.color = new Color(avatarImage.color.r, avatarImage.color.g, avatarImage.color.b, 0f);
        Sprite spr;
        AssetAsyncLoadRequest req;

        // The locator either returns a ready sprite or a request; a non-null request is waited on
        // and its asset used instead.
        locator.LocateSprite(out spr, out req);

        if(req != null) {
            yield return req;
            avatarImage.sprite = (Sprite)req.asset;
        } else {
            avatarImage.sprite = spr;
        }

        // Set before the fade, so FullyLoaded is already true while the image fades in.
        fullyActive = true;

        while (avatarImage.color.a < 1f) {
			// Alpha rises by fadeInTime * fixedDeltaTime per frame, so larger fadeInTime fades
			// faster.
			avatarImage.color = new Color(avatarImage.color.r, avatarImage.color.g, avatarImage.color.b, avatarImage.color.a + Time.fixedDeltaTime * fadeInTime);
			yield return null;
		}

		this.asyncLoadSprite = null;
	}
	
    private IEnumerator AsynSetupSpine(string fromPath) {
        // Loads a Sprite from Resources at the given path.
        resourceRequest = Resources.LoadAsync<Sprite>(fromPath);
        resourceRequest.priority = (int)ThreadPriority.BelowNormal;
        avatarImage.color = new Color(avatarImage.color.r, avatarImage.color.g, avatarImage.color.b, 0f);

        while(resourceRequest.isDone == false) {
            yield return null;
        }

        avatarImage.sprite = resourceRequest.asset as Sprite;

        resourceRequest.priority = (int)ThreadPriority.Low;
        resourceRequest = null;
        fullyActive = true;

        while(avatarImage.color.a < 1f) {
            avatarImage.color = new Color(avatarImage.color.r, avatarImage.color.g, avatarImage.color.b, avatarImage.color.a + Time.fixedDeltaTime * fadeInTime);
            yield return null;
        }

        asyncLoadSprite = null;
    }

    private void OnDisable() {
        // The source is kept, so the next enable restarts the load with alpha back at 0.
        CancelAsyncLoad();
	}

	public void SetMaterial(Material setTo) {
		avatarImage.material = setTo;
	}

    public void ReturnToPool() {
        CancelAsyncLoad();

        assetPath = string.Empty;
        sprite = null;

        // White restores full alpha and clears any tint set by SetSpriteColor.
        avatarImage.color = Color.white;
        avatarImage.sprite = null;
        avatarImage.material = null;

        // Requested after the sprite reference is dropped.
        resourcesService.RequestUnloadUnusedAsset();

        if(resourceRequest != null) {
            resourceRequest.priority = (int)ThreadPriority.Low;
            resourceRequest = null;
        }

        pool.Release(this);
    }

    private void CancelAsyncLoad() {
        if(asyncLoadSprite != null) {
            StopCoroutine(asyncLoadSprite);
            asyncLoadSprite = null;
        }
    }

	public class Factory : IFactory<string, RectTransform, bool, FillableSlotAvatarSprite>, 
						   IFactory<IAvatarLocator, RectTransform, bool, FillableSlotAvatarSprite> {
		private IInstantiator instantiator;
		private PoolingService pool;
		private Transform poolRoot;
		public Factory(IInstantiator instantiator, PoolingService pool, Transform poolRoot) {
			this.instantiator = instantiator;
			this.pool = pool;
			this.poolRoot = poolRoot;
			// Warms the pool with fifteen instances.
			pool.Warm(Instantiate, 15);
		}

		/// <summary>
		/// preserveAspect defaults to true in both Create overloads.
		/// </summary>
		public FillableSlotAvatarSprite Create(IAvatarLocator sprite, RectTransform parent, bool preserveAspect = true) {
			FillableSlotAvatarSprite comp = this.pool.Claim(Instantiate, poolRoot, Vector3.zero);
			comp.Configure(sprite, parent, preserveAspect);
			return comp;
		}

        public FillableSlotAvatarSprite Create(string assetPath, RectTransform parent, bool preserveAspect=true) {
            FillableSlotAvatarSprite comp = this.pool.Claim(Instantiate, poolRoot, Vector3.zero);
            comp.Configure(assetPath, parent, preserveAspect);
            return comp;
        }

		public FillableSlotAvatarSprite Instantiate() {
			FillableSlotAvatarSprite comp = instantiator.InstantiatePrefabResourceForComponent<FillableSlotAvatarSprite>("Prefabs/UI/FillableSlotAvatarSprite");
			comp.name = "FillableSlotAvatarSprite";
			return comp;
		}
	}
}
