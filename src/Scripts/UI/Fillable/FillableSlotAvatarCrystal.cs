/*
 * Shows a pooled 3D crystal inside a UI rectangle, loading it in the background, spinning it and
 * keeping it sized and turned toward the canvas camera. Factory.Create claims an instance, gives
 * it a depth handler and calls Configure, which reparents it and, once enabled, starts a coroutine
 * that loads a CrystalCompScriptable from Resources and instantiates its prefab under
 * AvatarParent. LateUpdate rotates the avatar every frame, places and scales the handles from the
 * parent's size and the camera, and requests a depth lens once the size is positive. OnDisable
 * stops loading, finishes the lens and unsubscribes from speed changes, while ReturnToPool also
 * destroys the crystal and releases the instance.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using System.Collections;
using UnityEngine;
using Zenject;

public class FillableSlotAvatarCrystal : SwitchBladeInitializableBehaviour, IFillableSlotAvatar {
	/// <summary>
	/// Kept so ReturnToPool can lower the priority of a load that has not finished; cleared once
	/// the load completes.
	/// </summary>
	private ResourceRequest resourceRequest;

	public Transform ScaleHandle;
	public Transform PositionHandle;
	public Transform AvatarParent;
	public Animator RotationAnimator;
	public float rotateSpeed = 1f;
	/// <summary>
	/// Empty means there is nothing to load; InitializedThenEnabled starts a load only when this is
	/// set.
	/// </summary>
	private string assetPath = string.Empty;

	[SwitchBladeInject]
	private PoolingService pool;
	[SwitchBladeInject]
	private IInstantiator instantiator;
	[SwitchBladeInject]
	private ResourcesService resourcesService;
	[SwitchBladeInject]
	private InterfaceAnimationSpeedController speedController;

    /// <summary>
    /// Non-null only while the load coroutine runs, which blocks a second load and lets OnDisable
    /// and ReturnToPool stop it.
    /// </summary>
    private Coroutine asyncLoadPrefab;

    /// <summary>
    /// Set by Factory.Create before Configure; LateUpdate asks it for a lens.
    /// </summary>
    private CanvasCameraDepthHandler depthHandler;
    private CanvasCameraDepthLens lens;
    private RectTransform parentRect;

    private bool fullyActive = false;

    /// <summary>
    /// Starts at zero, so LateUpdate does not rotate the crystal until SetSpeed has run.
    /// </summary>
    private float currentSequenceSpeed;

    public bool FullyLoaded {
		get {
			return this.fullyActive;
		}
	}

	protected override void InitializedThenEnabled() {
		// Loads only when no crystal child exists, no load is running and a path is set, so
		// Configure and a later re-enable can both call this without creating a second crystal.
		if(AvatarParent.childCount == 0 && asyncLoadPrefab == null && this.assetPath != string.Empty) {
			asyncLoadPrefab = StartCoroutine(AsynSetupCrystal(this.assetPath));
		}

		speedController.onSeqencePanelSpeedChange += SetSpeed;
		// Applies the current speed at once instead of waiting for the next change event.
		SetSpeed();
	}

	private void SetSpeed() {
		// Without an animator, currentSequenceSpeed keeps its old value, and LateUpdate still uses
		// it for rotation.
		if(this.RotationAnimator != null) {
			currentSequenceSpeed = speedController.GetSequencePanelSpeed();
			this.RotationAnimator.speed = currentSequenceSpeed;
		}
	}


	public void Configure(string assetPath, RectTransform parent) {
		this.assetPath = assetPath;
		parentRect = parent;

		// Passing false keeps local values; the anchors 0..1 and zero offsets set below then
		// stretch the rect to fill the parent.
		transform.SetParent(parentRect, false);
		transform.localScale = Vector3.one;

		RectTransform rect = GetComponent<RectTransform>();
		if(rect != null) {
			rect.anchorMax = Vector3.one;
			rect.offsetMax = rect.offsetMin = rect.anchorMin = Vector3.zero;
		}

		// Loads straight away when already enabled; otherwise loading waits until
		// InitializedThenEnabled is called later.
		if (isActiveAndEnabled) {
			InitializedThenEnabled();
		}
	}

	private void LateUpdate() {
		// 18 degrees per second times both speed factors; for example, sequence speed 2 and
		// rotateSpeed 1 give 36 degrees per second, or 0.6 degrees per frame at 60 frames per
		// second.
		float rotation = (18f * Time.deltaTime) * currentSequenceSpeed * rotateSpeed;
		AvatarParent.localEulerAngles += new Vector3(0, rotation, 0);

		if(parentRect != null) {
			// Uses the smaller side so the crystal fits; a 200 by 300 rect gives 200.
			float size = Mathf.Min(parentRect.rect.width, parentRect.rect.height);
			Quaternion rot = Quaternion.identity;
            Vector3 direction;

            Canvas parentCanvas = parentRect.GetComponentInParent<Canvas>();
            if(parentCanvas != null && parentCanvas.worldCamera != null) {
                // With a perspective camera, direction runs from the camera to this object in
                // parent space and the handle looks along it; with an orthographic camera it is
                // the camera's forward axis and the rotation stays identity.
                if(!parentCanvas.worldCamera.orthographic) {
                    direction = transform.parent.InverseTransformDirection((transform.position - parentCanvas.worldCamera.transform.position)).normalized;
                    rot = Quaternion.LookRotation(direction, transform.parent.InverseTransformDirection(parentCanvas.worldCamera.transform.up));
			    } else {
                    direction = transform.parent.InverseTransformDirection(parentCanvas.worldCamera.transform.forward).normalized;
			    }

                // Because direction points away from the camera, this moves the handle half a size
                // toward it: with size 200, that is 100 units.
                PositionHandle.localPosition = (-0.5f * direction) * size;
                Vector3 camLocalPosition = PositionHandle.parent.InverseTransformPoint(parentCanvas.worldCamera.transform.position);
                // Scale is the handle-to-camera distance over the camera's distance from the
                // parent origin, times size; for example, a camera 1000 away with the handle 100
                // nearer on that line gives 900 / 1000 * 200 = 180.
                float maxDistance = (Vector3.Distance(PositionHandle.localPosition, camLocalPosition) / (camLocalPosition.magnitude)) * size;
                ScaleHandle.localScale = new Vector3(maxDistance, maxDistance, maxDistance);
            }
			
			PositionHandle.localRotation = rot;
	
			// The lens is requested once, at the first positive size, and is not resized later;
			// OnDisable and ReturnToPool finish it.
			if((size > 0f) && (this.lens == null)) {
				this.lens = depthHandler.RequestLens(size);
			}
		}
	}

	public void PlayEndAnimation() {
		// AsynSetupCrystal sets this flag back to false at the start of each load.
		RotationAnimator.SetBool("Ending", true);
	}

    private IEnumerator AsynSetupCrystal(string fromPath) {
        resourceRequest = Resources.LoadAsync<CrystalCompScriptable>(fromPath);
        resourceRequest.priority = (int)ThreadPriority.BelowNormal;

        // Clears the end state left over from an earlier use of this pooled instance.
        RotationAnimator.SetBool("Ending", false);

        while(!resourceRequest.isDone) {
            yield return null;
        }

        CrystalCompScriptable scriptable = resourceRequest.asset as CrystalCompScriptable;

        GameObject comp = instantiator.InstantiatePrefab(scriptable.CrystalPrefab, AvatarParent);
        comp.name = "Crystal";
        comp.AddComponent<CrystalComp>().Configure(scriptable.ColourRamps, scriptable.OverrideMaterials);
        comp.transform.localScale = Vector3.one;
        comp.transform.localPosition = Vector3.zero;

        // Rebinds the animator so it picks up the newly added crystal hierarchy.
        RotationAnimator.Rebind();

        resourceRequest.priority = (int)ThreadPriority.Low;
        resourceRequest = null;
        fullyActive = true;
        // Clearing the handle marks the load as done, so ReturnToPool takes the branch that
        // destroys the crystal.
        this.asyncLoadPrefab = null;
    }

    private void OnDisable() {
        if(lens != null) {
            lens.Finish();
            lens = null;
        }

		speedController.onSeqencePanelSpeedChange -= SetSpeed;
        // assetPath is kept, so the next enable restarts the load if no crystal was created.
        if(this.asyncLoadPrefab != null) {
			StopCoroutine(asyncLoadPrefab);
			this.asyncLoadPrefab = null;
		}
	}

    public void ReturnToPool() {
		// A running load means no crystal exists yet; otherwise only child 0 is detached and
		// destroyed, and detaching first empties AvatarParent at once for the next use.
		if (asyncLoadPrefab != null) {
			StopCoroutine(asyncLoadPrefab);
			this.asyncLoadPrefab = null;
		} else if (AvatarParent.childCount > 0) {
			Transform child = AvatarParent.GetChild(0);
			child.SetParent(null);
			child.gameObject.GameplayDestroy();
		}
		assetPath = string.Empty;
		fullyActive = false;

		// Requested after the crystal is gone, so its assets are no longer referenced here.
		resourcesService.RequestUnloadUnusedAsset();

		if(resourceRequest != null) {
            resourceRequest.priority = (int)ThreadPriority.Low;
            resourceRequest = null;
        }

        parentRect = null;

        if(lens != null) {
            lens.Finish();
            lens = null;
        }

		pool.Release(this);
	}

	public class Factory : IFactory<string, RectTransform, CanvasCameraDepthHandler, FillableSlotAvatarCrystal> {
		private IInstantiator instantiator;
		private PoolingService pool;
		private Transform poolRoot;

		public Factory(IInstantiator instantiator, PoolingService pool, Transform poolRoot) {
			this.instantiator = instantiator;
			this.pool = pool;
			this.poolRoot = poolRoot;
			// Warms the pool with one instance when the factory is built.
			pool.Warm(Instantiate, 1);
		}

		public FillableSlotAvatarCrystal Create(string assetPath, RectTransform parent, CanvasCameraDepthHandler depthHandler) {
			FillableSlotAvatarCrystal comp = pool.Claim(Instantiate, poolRoot, Vector3.zero);
			comp.depthHandler = depthHandler;
			comp.Configure(assetPath, parent);
			return comp;
		}

		public FillableSlotAvatarCrystal Instantiate() {
			FillableSlotAvatarCrystal comp = instantiator.InstantiatePrefabResourceForComponent<FillableSlotAvatarCrystal>("Prefabs/UI/FillableSlotAvatarCrystal");
			return comp;
		}
	}
}
