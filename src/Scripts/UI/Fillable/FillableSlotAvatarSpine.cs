/*
 * Shows a pooled Spine skeleton portrait in a UI slot, loaded in the background from Resources and
 * faded in. Factory.Instantiate stores the CanvasGroup's transform as the skeleton's parent;
 * Create clears the loaded flag and calls Configure, which stretches the object over the parent,
 * applies zoom, stores the offset and starts loading if enabled. The coroutine scales the slot
 * window to the parent, builds a SkeletonGraphic that loops "IdleUI", applies the orientation and
 * fades the group in. ReturnToPool, also reached through Finish, undoes this and releases the
 * instance.
 */
using Zenject;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using System.Collections;
using UnityEngine;
using Spine.Unity;
using DALRARA.SwitchBlade.Dialog;

public class FillableSlotAvatarSpine : SwitchBladeInitializableBehaviour, IFillableSlotAvatar, ICharacterPortrait {
	private ResourceRequest resourceRequest;

	private SkeletonGraphic spineImage;
	public CanvasGroup CanvasGroup;

	public RectTransform SlotWindowScaleHandle;
	public RectTransform SpineSpecificTransformHandle;
	private Transform spineTransform;
	private string assetPath = string.Empty;
	/// <summary>
	/// Given in skeleton units: UpdateOrientation multiplies it by the data asset's scale and
	/// mirrors x when flipped.
	/// </summary>
	private Vector2 offset;
	private bool orientedRight;
	public float fadeInTime = 2f;

	[SerializeField]
	private Material spineUI;

	[SwitchBladeInject]
	private PoolingService pool;
	[SwitchBladeInject]
	private ResourcesService resourcesService;

    private Coroutine asyncLoadSpine;
	/// <summary>
	/// ReturnToPool does not reset this; Factory.Create does before Configure. While it is false,
	/// ChangeOrientation only stores the flag.
	/// </summary>
	private bool fullyActive = false;
	private RectTransform parent;

	public bool FullyLoaded {
		get {
			return this.fullyActive;
		}
	}

	public SkeletonGraphic SpineImage {
		get {
			return this.spineImage;
		}
	}

	protected override void InitializedThenEnabled() {
		// Loads only when no skeleton exists, no load is running and a path is set.
		if(spineImage == null && this.asyncLoadSpine == null && this.assetPath != string.Empty) {
			asyncLoadSpine = StartCoroutine(AsynSetupSpine(this.assetPath));
		}
	}

	public void Configure(string assetPath, float zoom, Vector2 offset, RectTransform parent) {
		transform.SetParent(parent, false);
		transform.localScale = Vector3.one;
		transform.localEulerAngles = Vector3.zero;
		RectTransform rect = GetComponent<RectTransform>();
		if(rect != null) {
			rect.anchorMax = Vector3.one;
			rect.offsetMax = rect.offsetMin = rect.anchorMin = Vector3.zero;
		}
		
		this.parent = parent;
		this.assetPath = assetPath;
		// Zoom scales only x and y; z stays 1.
		SpineSpecificTransformHandle.localScale = new Vector3(zoom, zoom, 1f);
		this.offset = offset;

		if (isActiveAndEnabled) {
			InitializedThenEnabled();
		}
	}

	private IEnumerator AsynSetupSpine(string fromPath) {
		resourceRequest = Resources.LoadAsync<SkeletonDataAsset>(fromPath);
		resourceRequest.priority = (int)ThreadPriority.BelowNormal;
		// Hidden until the fade at the end of the load.
		CanvasGroup.alpha = 0f;

		while(!resourceRequest.isDone) {
			yield return null;
		}

		// Fits a 350 by 350 reference into the parent by its tighter side: a 700 by 525 parent
		// gives min(2, 1.5) = 1.5.
		float scale = Mathf.Min(parent.rect.width / 350f, parent.rect.height / 350f);
		SlotWindowScaleHandle.localScale = new Vector3(scale, scale, 1f);

		GameObject newSpineImage = new GameObject("SkeletonGraphic");
		spineImage = newSpineImage.AddComponent<SkeletonGraphic>();
		spineImage.transform.SetParent(spineTransform);
		spineImage.transform.localPosition = Vector3.zero;
		spineImage.transform.localScale = Vector3.one;
		spineImage.material = spineUI;
		
		SkeletonDataAsset skeletonData = resourceRequest.asset as SkeletonDataAsset;
		this.spineImage.skeletonDataAsset = skeletonData;
		// Builds the skeleton from the assigned data; Update(0f) below poses the first frame
		// without advancing time.
		this.spineImage.Initialize(true);
		this.spineImage.AnimationState.SetAnimation(0, "IdleUI", true);
		this.spineImage.Update(0f);

		// Runs before fullyActive is set, so an orientation stored by ChangeOrientation during the
		// load is applied here.
		UpdateOrientation();

		fullyActive = true;

		while(CanvasGroup.alpha < 1f) {
			// fadeInTime works as a rate, so larger values fade faster: with a fixed step of 0.02
			// and fadeInTime 2, alpha rises 0.04 per frame and reaches 1 after 25 frames.
			CanvasGroup.alpha = CanvasGroup.alpha + Time.fixedDeltaTime * fadeInTime;
			yield return null;
		}

		this.asyncLoadSpine = null;
	}

	public void ReturnToPool() {
		// If loaded, this unflips the skeleton and resets the offset before the skeleton is
		// destroyed; in any case it stores false for the next use.
		ChangeOrientation(false);

		if(this.asyncLoadSpine != null) {
			StopCoroutine(asyncLoadSpine);
			this.asyncLoadSpine = null;
		}
		this.assetPath = string.Empty;

		if(spineImage != null) {
			spineImage.gameObject.GameplayDestroy();
			this.spineImage.skeletonDataAsset = null;
			this.spineImage = null;
		}

		resourcesService.RequestUnloadUnusedAsset();

		if(resourceRequest != null) {
			resourceRequest.priority = (int)ThreadPriority.Low;
			resourceRequest = null;
		}

		parent = null;
		pool.Release(this);
	}

	public void ChangeOrientation(bool orientedRight) {
		this.orientedRight = orientedRight;
		if(this.fullyActive) {
			UpdateOrientation();
		}
	}

	private void UpdateOrientation() {
		spineImage.Skeleton.FlipX = this.orientedRight;
		Vector2 ofst = offset;
		if(spineImage.Skeleton.FlipX) {
			ofst.x *= -1f;
		}
		// Offset (10, 5) with scale 0.5, flipped, gives (-5, 2.5).
		SpineSpecificTransformHandle.localPosition = new Vector3(ofst.x * this.spineImage.SkeletonDataAsset.scale, ofst.y * this.spineImage.SkeletonDataAsset.scale, 0);
	}

    /// <summary>
    /// The portrait's end hands this instance back to the pool.
    /// </summary>
    public void Finish() {
        ReturnToPool();
    }

    public class Factory : IFactory<string, float, Vector2, RectTransform, FillableSlotAvatarSpine> {
		private IInstantiator instantiator;
		private PoolingService pool;
		private Transform poolRoot;

		public Factory(IInstantiator instantiator, PoolingService pool, Transform poolRoot) {
			this.instantiator = instantiator;
			this.pool = pool;
			this.poolRoot = poolRoot;
			// Warms the pool with four instances.
			pool.Warm(Instantiate, 4);
		}

		public FillableSlotAvatarSpine Create(string assetPath, float zoom, Vector2 offset, RectTransform parent) {
			FillableSlotAvatarSpine comp = this.pool.Claim(Instantiate, poolRoot, Vector3.zero);
			comp.fullyActive = false;
			comp.Configure(assetPath, zoom, offset, parent);
			return comp;
		}

		public FillableSlotAvatarSpine Instantiate() {
			FillableSlotAvatarSpine comp = instantiator.InstantiatePrefabResourceForComponent<FillableSlotAvatarSpine>("Prefabs/UI/FillableSlotAvatarSpine");
			comp.spineTransform = comp.CanvasGroup.transform;
			return comp;
		}
	}
}
