/*
 * Tints an arrow image from its starting color toward colorActivated by an activation fraction,
 * and plays a brief scale pop when the fraction first reaches full.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Debugging;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Promise;
using DALRARA.SwitchBlade.Util.TweenActions;
using DALRARA.SwitchBlade.WorldMap.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class MMMWorldMapAdvanceZoneArrow : SwitchBladeInitializableBehaviour
{
  [SerializeField]
  private Image imageOutline;
  [SerializeField]
  private Image imageFill;
  [SerializeField]
  private Color colorActivated;

  private Color colorIdle;
  private float activationPercent;
  private JTween tweenPopScale;

  protected override void Initialized()
  {
    colorIdle = imageFill.color;
  }

  public void SetActivationPercent(float t)
  {
    Initialize();

    // Compares against the stored value before it is updated, so 0.6 then 1.2 pops once, and a
    // following 1.0 does not.
    if (t >= 1.0f && activationPercent < 1.0f)
    {
      PlayPopAnim();
    }

    activationPercent = Mathf.Clamp01(t);
    imageFill.color = Color.Lerp(colorIdle, colorActivated, activationPercent);
  }

  private void PlayPopAnim()
  {
    Initialize();

    // Any running pop tween is destroyed first; the scale then jumps to 1.5 and eases back to 1
    // over 0.2 seconds.
    if (tweenPopScale != null)
    {
      Destroy(tweenPopScale);
      tweenPopScale = null;
    }

    transform.localScale = Vector3.one * 1.5f;
    tweenPopScale = gameObject.AddComponent<JTween>();

    IPromise promise = tweenPopScale.EaseTo(new TweenableTransformScale(transform, Vector3.one), 0.2f, EaseType.EaseInCubic);
    promise.Always(() =>
    {
      tweenPopScale = null;
    });
  }
}
