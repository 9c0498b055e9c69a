/*
 * Shows an advance-zone progress indicator made of several arrows. One activation fraction is
 * split into equal bands, one per arrow, with a sound the first time each of the first three
 * arrows fills. It fades in and out with a canvas-group tween and, when locked, shows a lock image
 * and keeps every arrow empty.
 */
using DALRARA.SwitchBlade.Debugging;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Promise;
using DALRARA.SwitchBlade.Util.TweenActions;
using DALRARA.SwitchBlade.WorldMap.UI;
using UnityEngine;
using UnityEngine.UI;

public class MMMWorldMapAdvanceZoneIndicator : SwitchBladeInitializableBehaviour
{
  [SerializeField]
  private CanvasGroup canvasGroup;
  [SerializeField]
  private MMMWorldMapAdvanceZoneArrow[] arrows;
  [SerializeField]
  private Image lockImage;

  [SwitchBladeInject]
  private AudioPlayer audioPlayer;
  [SwitchBladeInject]
  private WorldMapSettingsScriptable worldMapSettings;

  private JTween tweenFade;
  private const float kFadeTime = 0.2f;

  private bool isVisible;
  private bool isLocked = true;
  private int previouslyActivatedIndex = -1;

  public bool IsVisible { get { return isVisible; } }
  public bool IsLocked { get { return isLocked; } }

  protected override void Initialized()
  {
    isVisible = false;
    canvasGroup.alpha = 0.0f;
  }

  public void SetVisible(bool visible)
  {
    if (visible != isVisible)
    {
      PlayFadeAnim(visible);
    }

    isVisible = visible;
  }

  public void SetLocked(bool locked)
  {
    if (locked != isLocked)
    {
      lockImage.gameObject.SetActive(locked);

      if (locked)
      {
        // This runs before isLocked changes, so the unlocked branch sets every arrow to 0 and
        // resets previouslyActivatedIndex to -1.
        SetActivationPercent(0.0f);
      }
    }
    isLocked = locked;
  }

  public void SetActivationPercent(float t)
  {
    Initialize();

    float partPercent = 1.0f / arrows.Length;

    for (var i = 0; i < arrows.Length; i++)
    {
      if (isLocked)
      {
        arrows[i].SetActivationPercent(0.0f);
      }
      else
      {
        // With three arrows each band is one third: t = 0.5 gives 1, 0.5 and 0 for arrows 0, 1 and
        // 2.
        float localPercent = Mathf.Clamp01((t - (i * partPercent)) / partPercent);
        arrows[i].SetActivationPercent(localPercent);

        if (localPercent >= 1.0f)
        {
          // A sound plays only on a new highest index; t jumping from 0 to 1 in one call plays all
          // three clips at once.
          if (i > previouslyActivatedIndex)
          {
            if (i == 0)
            {
              audioPlayer.PlayClip(worldMapSettings.SoundTransitionArrow1, AudioMixerGroup.Menu);
            }
            else if (i == 1)
            {
              audioPlayer.PlayClip(worldMapSettings.SoundTransitionArrow2, AudioMixerGroup.Menu);
            }
            else if (i == 2)
            {
              audioPlayer.PlayClip(worldMapSettings.SoundTransitionArrow3, AudioMixerGroup.Menu);
            }

            previouslyActivatedIndex = i;
          }
        }
        else
        {
          if (previouslyActivatedIndex >= i)
          {
            // Dropping below full rolls the index back, so refilling this arrow replays its sound.
            previouslyActivatedIndex = i - 1;
          }
        }
      }
    }
  }

  private void PlayFadeAnim(bool fadeIn)
  {
    if (tweenFade != null)
    {
      Destroy(tweenFade);
      tweenFade = null;
    }

    tweenFade = gameObject.AddComponent<JTween>();

    float presetDelta = canvasGroup.alpha;

    if (!fadeIn)
    {
      presetDelta = 1.0f - canvasGroup.alpha;
    }

    // The time is scaled by the remaining distance: fading in from alpha 0.25 takes 0.15 seconds,
    // and fading out from 0.25 takes 0.05 seconds.
    float kRunTime = kFadeTime * (1.0f - presetDelta);

    IPromise promise = tweenFade.EaseTo(new TweenableCanvasGroupAlpha(canvasGroup, fadeIn ? 1.0f : 0.0f), kRunTime, EaseType.Linear, 0.0f);

    promise.Always(() =>
    {
      tweenFade = null;
    });
  }
}
