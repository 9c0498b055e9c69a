using System;
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;

public class TileBackingUI : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject]
    private TeamFacade teamFacade;

    [SerializeField]
    private Animator backingAnimator;

    [SerializeField]
    private Animator animator;

    [SwitchBladeInject]
    private MatchCameraProvider cameraProvider;

    [SwitchBladeInject]
    private BattleHUD battleHud;

    [SerializeField]
    private Canvas Canvas;

    [SerializeField]
    private RectTransform tileArea;

    private RectTransform thisRect;

    protected override void Initialized()
    {
        thisRect = GetComponent<RectTransform>();
        UpdateBacking();

        teamFacade.MayhemSystemInformation.GetMayhemState().OnValueChanged += UpdateBacking;

        // The canvas renders through the match camera, so its transforms are in the same space as
        // the match view.
        Canvas.worldCamera = cameraProvider.MatchCamera;

        // The ShouldHide subscription only exists while enabled, because OnDisable removes it. An
        // already enabled component subscribes here.
        if (isActiveAndEnabled)
        {
            InitializedThenEnabled();
        }
    }

    protected override void InitializedThenEnabled()
    {
        battleHud.ShouldHide.OnValueChanged += UpdateBacking;
    }

    private void OnDisable()
    {
        battleHud.ShouldHide.OnValueChanged -= UpdateBacking;
    }

    /// <summary>
    /// Both animators are refreshed together, so a change to either source updates both.
    /// </summary>
    private void UpdateBacking()
    {
        bool isMayhem = teamFacade.MayhemSystemInformation.GetMayhemState().Current == MayhemSystemState.mayhem;

        backingAnimator.SetBool("Mayhem", isMayhem);
        animator.SetBool("Hide", battleHud.ShouldHide.Current);
    }

    /// <summary>
    /// At the time when this is queried, layoutSystem must have been forcibly updated first
    /// and the RectTransform of tileArea must be positioned as it will be at runtime.
    /// Everything will be in normalized space, which runs (0,0) to (1,1) and is based
    /// off of the width and height of the thisRect square.
    /// The BattleArea is the larger square, but calculated to start at the bottom of the
    /// tileArea element.
    /// </summary>
    public Rect NormalizedBattleArea
    {
        get
        {
            // thisRect is assigned during initialization, and this property can be read before
            // that.
            Initialize();

            // Get the corners of the tile area in normalized space.
            Rect tileAreaCorners = new Rect();
            // Tile corners go from tileArea's local space through world space into this
            // transform's local space, the same space as thisRect.rect.
            tileAreaCorners.min = transform.InverseTransformPoint(tileArea.TransformPoint(tileArea.rect.min));
            tileAreaCorners.max = transform.InverseTransformPoint(tileArea.TransformPoint(tileArea.rect.max));

            // Figure out where the bottom of the final area should be.
            Rect baseRect = thisRect.rect;
            // For example, with this rect from (-50,-50) to (50,50) and the tile top at y = -10,
            // the area becomes (0,40) to (100,100) after the shift, which gives position (0, 0.4)
            // and size (1, 0.6). A tile top below the block's bottom keeps the whole block.
            Rect scaleAdjustBaseRect = Rect.MinMaxRect(
                baseRect.xMin, // min.x = Left of UI Block
                Mathf.Max(baseRect.yMin, tileAreaCorners.max.y), // min.y = Max of bottom of UI Block or TileArea top
                baseRect.xMax, // max.x = Right of UI Block
                baseRect.yMax); // max.y = Top of UI Block

            // Shift the rectangle to be start at (0,0) as the battle areas should
            // always start at this position.
            scaleAdjustBaseRect.position -= baseRect.min;

            // Convert to normalized space.
            return new Rect(
                new Vector2(
                    scaleAdjustBaseRect.xMin / baseRect.size.x,
                    scaleAdjustBaseRect.yMin / baseRect.size.y),
                new Vector2(
                    scaleAdjustBaseRect.width / baseRect.size.x,
                    scaleAdjustBaseRect.height / baseRect.size.y));
        }
    }
}
