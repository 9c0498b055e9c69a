/*
 * Play-menu button that shows a pointing finger over its area while an observed highlight flag is
 * true and the panel isn't scrolling. The finger is created lazily through the injected factory
 * and ended whenever either condition fails or the button is destroyed. SetLocked and SetShine
 * only drive animator parameters and clickability.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using UnityEngine;
using UnityEngine.UI;

public class NavigablePlayPanelButton : MonoBehaviour
{
    [SwitchBladeInject]
    private PointyFinger.Factory pointyFingerFactory;
    [SwitchBladeInject]
    private CanvasCameraDepthManager depthManager;
    [SwitchBladeInject]
    private CanvasCameraDepthHandler depthHandler;

    private PointyFinger pointyFinger;

    private IObservableValue<bool> isHighlight;

    private bool isMoving;
    private bool isLocked;

    public Button Button;
    public CanvasGroup CanvasGroup;

    public RectTransform pointyFingerArea;

    public Animator animator;

    public void UpdateCachedMoving(bool setTo)
    {
        isMoving = setTo;
        UpdatePointyFinger();
    }

    public void SetLocked(bool setTo)
    {
        isLocked = setTo;

        animator.SetBool("Locked", isLocked);

        Button.interactable = !isLocked;

        UpdatePointyFinger();
    }

    public void SetShine(bool setTo)
    {
        animator.SetBool("Shine", setTo);
    }

    /// <summary>
    /// The old observable is unsubscribed before the swap, the finger is re-evaluated at once, and
    /// then the new one is subscribed. Passing null removes the highlight.
    /// </summary>
    public void ConfigureHighlight(IObservableValue<bool> toObservable)
    {
        if (isHighlight != null)
        {
            isHighlight.OnValueChanged -= UpdatePointyFinger;
        }

        isHighlight = toObservable;
        UpdatePointyFinger();

        if (isHighlight != null)
        {
            isHighlight.OnValueChanged += UpdatePointyFinger;
        }
    }

    private void UpdatePointyFinger()
    {
        // The finger exists only while the highlight is true and isMoving is false. At most one
        // finger is kept, and it is created again after moving ends.
        if (isHighlight != null && isHighlight.Current)
        {
            if (!isMoving)
            {
                if (pointyFinger == null)
                {
                    // The finger's depth is taken from the manager's current maximum layer at
                    // creation time, not refreshed later.
                    pointyFinger = pointyFingerFactory.Create(
                        depthHandler.Canvas.worldCamera,
                        pointyFingerArea,
                        depthManager.GetCurrentMaxLayer(true));
                }
            }
            else if (pointyFinger != null)
            {
                pointyFinger.EndPointyFinger();
                pointyFinger = null;
            }
        }
        else if (pointyFinger != null)
        {
            pointyFinger.EndPointyFinger();
            pointyFinger = null;
        }
    }

    private void OnDestroy()
    {
        if (pointyFinger != null)
        {
            pointyFinger.EndPointyFinger();
            pointyFinger = null;
        }
    }
}
