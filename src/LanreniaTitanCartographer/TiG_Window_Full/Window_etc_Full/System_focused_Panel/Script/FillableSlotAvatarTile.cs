/*
 * A pooled UI tile that loads a tile prefab asynchronously from a resource path and keeps it
 * facing the camera and sized to its parent rect. Factory.Create claims a tile, gives it a depth
 * handler and calls Configure, which stretches the tile over the parent and starts the load if the
 * tile is active. LateUpdate moves and rescales the avatar each frame and requests a depth lens
 * once the parent has a size. OnDisable and ReturnToPool finish that lens and stop any load, and
 * ReturnToPool also destroys the loaded prefab before releasing the tile to the pool.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using System.Collections;
using UnityEngine;
using Zenject;

public class FillableSlotAvatarTile : SwitchBladeInitializableBehaviour, IFillableSlotAvatar
{
    public class Factory : IFactory<string, RectTransform, CanvasCameraDepthHandler, FillableSlotAvatarTile>
    {
        private IInstantiator instantiator;
        private PoolingService pool;
        private Transform poolRoot;

        public Factory(IInstantiator instantiator, PoolingService pool, Transform poolRoot)
        {
            this.instantiator = instantiator;
            this.pool = pool;
            this.poolRoot = poolRoot;

            // Pre-creates one tile when the factory is built, so the first Create has one to
            // claim.
            pool.Warm(Instantiate, 1);
        }

        public FillableSlotAvatarTile Create(string assetPath, RectTransform parent, CanvasCameraDepthHandler depthHandler)
        {
            FillableSlotAvatarTile tile = pool.Claim(Instantiate, poolRoot, Vector3.zero);
            // Must be set before Configure, because Configure can start the load and LateUpdate
            // can request a lens, and both read the depth handler.
            tile.depthHandler = depthHandler;
            tile.Configure(assetPath, parent);

            return tile;
        }

        public FillableSlotAvatarTile Instantiate()
        {
            FillableSlotAvatarTile tile = instantiator.InstantiatePrefabResourceForComponent<FillableSlotAvatarTile>("Prefabs/UI/FillableSlotAvatarTile");
            return tile;
        }
    }

    [SwitchBladeInject]
    private PoolingService pool;
    [SwitchBladeInject]
    private IInstantiator instantiator;
    [SwitchBladeInject]
    private ResourcesService resourcesService;

    public Transform ScaleHandle;
    public Transform AvatarParent;
    public Transform PositionHandle;

    private Coroutine asyncLoadPrefab;
    private ResourceRequest resourceRequest;
    private CanvasCameraDepthHandler depthHandler;
    private CanvasCameraDepthLens lens;
    private RectTransform parentRect;
    private bool fullyActive = false;

    private string assetPath = string.Empty;
    private float currentSequenceSpeed;

    public bool FullyLoaded { get { return fullyActive; } }

    protected override void InitializedThenEnabled()
    {
        // Skips the load when a prefab is already loaded, when a load is running, or when there is
        // no path, as after ReturnToPool clears it.
        if (AvatarParent.childCount == 0 && asyncLoadPrefab == null && assetPath != string.Empty)
        {
            asyncLoadPrefab = StartCoroutine(AsynSetupTile(assetPath));
        }
    }

    public void Configure(string assetPath, RectTransform parent)
    {
        this.assetPath = assetPath;
        parentRect = parent;

        transform.SetParent(parentRect, false);
        transform.localScale = Vector3.one;

        RectTransform tileRect = GetComponent<RectTransform>();
        if(tileRect != null)
        {
            tileRect.anchorMax = Vector3.one;
            tileRect.offsetMax = tileRect.offsetMin = tileRect.anchorMin = Vector3.zero;
        }

        // When the tile is already active, the load starts here instead of waiting for another
        // enable.
        if(isActiveAndEnabled)
        {
            InitializedThenEnabled();
        }
    }

    private void LateUpdate()
    {
        if(parentRect != null)
        {
            // The smaller side of the parent rect sets the avatar size: a 200 by 100 rect gives
            // 100.
            float maxDiameter = Mathf.Min(parentRect.rect.width, parentRect.rect.height);

            Quaternion rotation = Quaternion.identity;

            Canvas parentCanvas = parentRect.GetComponentInParent<Canvas>();
            if (parentCanvas != null && parentCanvas.worldCamera != null)
            {
                Vector3 normal;
                // A perspective camera turns the avatar along the line from the camera, using the
                // camera's up in parent space. An orthographic camera keeps identity rotation and
                // uses the camera's forward as the normal.
                if (!parentCanvas.worldCamera.orthographic)
                {
                    Vector3 offAngle = transform.position - parentCanvas.worldCamera.transform.position;
                    normal = transform.parent.InverseTransformDirection(offAngle).normalized;

                    Vector3 up = transform.parent.InverseTransformDirection(parentCanvas.worldCamera.transform.up);

                    rotation = Quaternion.LookRotation(normal, up);
                }
                else
                {
                    normal = transform.parent.InverseTransformDirection(parentCanvas.worldCamera.transform.forward).normalized;
                }

                // Moves the avatar back along the normal by half the diameter, toward the camera:
                // with a diameter of 100 that is 50 units.
                PositionHandle.localPosition = -0.5f * normal * maxDiameter;

                Vector3 cameraPos = PositionHandle.parent.InverseTransformPoint(parentCanvas.worldCamera.transform.position);

                // The scale is the avatar's distance to the camera over the parent's distance to
                // it, times the diameter. With the parent 1000 units away and the avatar 950, the
                // scale is 0.95 × 100 = 95.
                float scalar = (Vector3.Distance(PositionHandle.localPosition, cameraPos) / cameraPos.magnitude) * maxDiameter;
                ScaleHandle.localScale = new Vector3(scalar, scalar, scalar);
            }

            PositionHandle.localRotation = rotation;

            // Requested once per enable; OnDisable and ReturnToPool finish the lens and clear it,
            // so a later frame requests a new one.
            if (maxDiameter > 0 && lens == null)
            {
                lens = depthHandler.RequestLens(maxDiameter);
            }
        }
    }

    private IEnumerator AsynSetupTile(string fromPath)
    {
        resourceRequest = Resources.LoadAsync<TileVisualizerScriptable>(fromPath);
        resourceRequest.priority = 1;

        while (!resourceRequest.isDone)
        {
            yield return null;
        }

        TileVisualizerScriptable scriptable = resourceRequest.asset as TileVisualizerScriptable;

        GameObject comp = instantiator.InstantiatePrefab(scriptable.TilePrefab, AvatarParent);
        comp.SetLayer(5, true);
        comp.name = "Tile";

        Renderer[] renderers = comp.GetComponentsInChildren<Renderer>();
        foreach(Renderer rend in renderers)
        {
            // Sorts one above the depth handler's layer, so the tile draws over that layer.
            rend.sortingOrder = depthHandler.Layer + 1;
        }

        comp.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
        comp.transform.Find("TileRadialTap").gameObject.SetActive(false);
        comp.transform.Find("PowerballSparksIdle").gameObject.SetActive(false);
        comp.transform.Find("PowerBallTapPrtclIdle").gameObject.SetActive(false);
        comp.transform.localPosition = Vector3.zero;

        resourceRequest.priority = 0;
        resourceRequest = null;

        fullyActive = true;
        asyncLoadPrefab = null;
    }

    private void OnDisable()
    {
        if(lens != null)
        {
            lens.Finish();
            lens = null;
        }

        if(asyncLoadPrefab != null)
        {
            StopCoroutine(asyncLoadPrefab);
            asyncLoadPrefab = null;
        }
    }

    public void ReturnToPool()
    {
        // A load that is still running has instantiated nothing, so it is only stopped. Otherwise
        // the loaded prefab, the first child of AvatarParent, is detached and destroyed.
        if(asyncLoadPrefab != null)
        {
            StopCoroutine(asyncLoadPrefab);
            asyncLoadPrefab = null;
        }
        else if(AvatarParent.childCount > 0)
        {
            Transform tile = AvatarParent.GetChild(0);
            tile.SetParent(null);
            tile.gameObject.GameplayDestroy();
        }

        // Clearing the path keeps a pooled tile from starting a load if it is enabled again before
        // Configure.
        assetPath = string.Empty;
        fullyActive = false;
        resourcesService.RequestUnloadUnusedAsset();

        if (resourceRequest != null)
        {
            resourceRequest.priority = 0;
            resourceRequest = null;
        }

        parentRect = null;
        if(lens != null)
        {
            lens.Finish();
            lens = null;
        }

        // Released last, after every field has been reset.
        pool.Release(this);
    }
}
