/*
 * Shows a carousel of rect contents one page at a time, sliding between pages with a smoothed
 * anchor animation and marking the current page with a row of coloured dots. Configure finishes
 * and replaces the page list, puts page 0 under the current handle, parks the rest in WindowRepo
 * and restarts auto-forward. NextInfo and PreviousInfo wrap around the list and start
 * TransitionWindow, which moves two pages under the handles, animates them, then commits
 * currentIndex. Auto-forward advances one page after an idle interval with no block lens and no
 * button press; each finished transition restarts it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// One page: its content plus an optional action run when the interaction button is clicked while
/// this page is current.
/// </summary>
public struct SequencedInfoWindowContent 
{
    public IFinishableRectContent Content;
    public Action OnContentClicked;

    public SequencedInfoWindowContent(IFinishableRectContent content, Action onContentClicked = null)
    {
        Content = content;
        OnContentClicked = onContentClicked;
    }
}

public class SequencedInfoWindow : SwitchBladeInitializableBehaviour
{
    /// <summary>
    /// Starts with an empty handler so TransitionWindow can invoke it without a null check.
    /// </summary>
    public event Action OnSequenceWindowSwitched = () => { };
    /// <summary>
    /// Template dot: its Image becomes the first dot, and further dots are cloned from it under the
    /// same parent.
    /// </summary>
    public GameObject DotComp;
    public Button InteractionButton;
    public Button PreviousInfoButton;
    public Button NextInfoButtion;
    /// <summary>
    /// The two handles are slid by anchor changes during a transition; WindowRepo holds parked
    /// pages and is deactivated, so they stay hidden.
    /// </summary>
    public RectTransform CurrentWindowHandle;    
    public RectTransform NextWindowHandle;
    public Transform WindowRepo;
   
    private List<Image> dots = new List<Image>();
    /// <summary>
    /// List order is the page order; currentIndex indexes into it.
    /// </summary>
    private List<SequencedInfoWindowContent> windows = new List<SequencedInfoWindowContent>();

    /// <summary>
    /// Seconds of uninterrupted idle before auto-forward moves on.
    /// </summary>
    public float TimeBetweenFeatureChanges = 5;    
    public Color DotSelectedColour = new Color(0f, 0.6745098f, 0.7529412f, 1f);
    public Color DotIdleColour = new Color(0f, 0.32156864f, 0.35686275f, 1f);

    private int currentIndex = 0;
    private Coroutine transitionCoroutine;
    /// <summary>
    /// While any lens from RequestBlockAutoForward is alive, the auto-forward countdown keeps
    /// restarting.
    /// </summary>
    private BooleanLensManager blockAutoForward = new BooleanLensManager();
    private bool doesAutoFoward;
    private Coroutine autoForwardRoutine;

    [SwitchBladeInject]
    private IInstantiator instantiator;

    #region SwitchBladeInitializableBehaviour

    /// <summary>
    /// The template dot is registered before UpdateArt so that dot growth counts it as the first
    /// dot.
    /// </summary>
    protected override void Initialized()
    {
        if (DotComp != null)
        {
            dots.Add(DotComp.GetComponent<Image>());
        }

        WindowRepo.gameObject.SetActive(false);

        UpdateArt();

        if (isActiveAndEnabled)
        {
            InitializedThenEnabled();
        }
    }

    /// <summary>
    /// Adds the click listener that OnDisable removes, so each enable and disable pair leaves one
    /// listener.
    /// </summary>
    protected override void InitializedThenEnabled()
    {
        if (InteractionButton != null)
        {
            InteractionButton.onClick.AddListener(ContentClicked);
        }

        ResetAutoForward();
    }

    /// <summary>
    /// Restarts the full countdown from zero; a countdown only runs while the behaviour is active
    /// and enabled, auto-forward is on and there are at least two pages.
    /// </summary>
    private void ResetAutoForward()
    {
        if (autoForwardRoutine != null)
        {
            StopCoroutine(autoForwardRoutine);
            autoForwardRoutine = null;
        }        

        if (isActiveAndEnabled && doesAutoFoward && windows.Count > 1)
        {
            autoForwardRoutine = StartCoroutine(AutoForwardWindows());
        }
    }

    #endregion

    /// <summary>
    /// Clearing transitionCoroutine lets NextInfo and PreviousInfo start again after re-enabling;
    /// while it is non-null they return early.
    /// </summary>
    private void OnDisable()
    {
        if (InteractionButton != null)
        {
            InteractionButton.onClick.RemoveListener(ContentClicked);
        }

        if (autoForwardRoutine != null)
        {
            StopCoroutine(autoForwardRoutine);
            autoForwardRoutine = null;
        }

        if (transitionCoroutine != null)
        {
            StopCoroutine(transitionCoroutine);
            transitionCoroutine = null;
        }
    }

    private void ContentClicked()
    {
        // The bounds check covers an empty page list.
        if (currentIndex < windows.Count)
        {
            if (windows[currentIndex].OnContentClicked != null)
            {
                windows[currentIndex].OnContentClicked();
            }
        }
    }

    /// <summary>
    /// The timestamp resets on every frame in which the button's animator has the pressed trigger
    /// set or a block lens exists. With the default 5 seconds, the page advances five idle seconds
    /// after the last press. The coroutine calls NextInfo once and ends; the transition restarts
    /// it.
    /// </summary>
    private IEnumerator AutoForwardWindows()
    {
        float timestamp = Time.time;

        while (true)
        {
            if (InteractionButton != null && InteractionButton.animator != null && InteractionButton.animator.GetBool(InteractionButton.animationTriggers.pressedTrigger))
            {
                timestamp = Time.time;
                yield return null;
                continue;
            }

            if (blockAutoForward.AnyLensesExist())
            {
                timestamp = Time.time;
                yield return null;
                continue;
            }

            if((Time.time - timestamp) > TimeBetweenFeatureChanges)
            {
                break;
            }

            yield return null;
        }

        NextInfo();
    }

    /// <summary>
    /// Finish the returned lens to let auto-forward resume.
    /// </summary>
    public Lens RequestBlockAutoForward()
    {
        return blockAutoForward.CreateLens();
    }

    /// <summary>
    /// Existing pages are finished and dropped first; null contents simply leave the window empty.
    /// </summary>
    public void Configure(IEnumerable<SequencedInfoWindowContent> contents = null, bool doesAutoFoward = false)
    {
        Initialize();

        this.doesAutoFoward = doesAutoFoward;

        ClearHandles();

        if (contents != null)
        {
            foreach (SequencedInfoWindowContent content in contents)
            {
                windows.Add(content);
            }
        }

        currentIndex = 0;

        // With several pages, page 0 goes under the current handle and the rest are parked in
        // WindowRepo. localScale is forced to one because SetParent with false keeps whatever
        // local scale the content already had.
        if (windows.Count > 1)
        {
            for (int i = 0; i < windows.Count; i++)
            {
                if (i == currentIndex)
                {
                    windows[i].Content.RectContents.SetParent(CurrentWindowHandle, false);
                }
                else
                {
                    windows[i].Content.RectContents.SetParent(WindowRepo, false);
                }

                windows[i].Content.RectContents.localScale = Vector3.one;
            }
        }
        else if (windows.Count > 0)
        {
            windows[0].Content.RectContents.SetParent(CurrentWindowHandle, false);
            windows[0].Content.RectContents.localScale = Vector3.one;
        }

        UpdateArt();

        ResetAutoForward();
    }

    /// <summary>
    /// Finish runs before Clear so each old content gets its cleanup, such as destruction for
    /// FinishableRectContentByDestruction.
    /// </summary>
    private void ClearHandles()
    {
        for (int i = (windows.Count - 1); i >= 0; i--)
        {
            windows[i].Content.Finish();
        }
        windows.Clear();
    }


    /// <summary>
    /// Ignored with fewer than two pages or while a transition runs; wraps past the end, so with 3
    /// pages index 2 goes to 0.
    /// </summary>
    public void NextInfo()
    {
        if (windows.Count > 1)
        {
            if (transitionCoroutine != null)
            {
                return;
            }

            int nextIndex = currentIndex + 1;
            if (nextIndex >= windows.Count)
            {
                nextIndex = 0;
            }

            transitionCoroutine = StartCoroutine(TransitionWindow(nextIndex));
        }
    }

    /// <summary>
    /// Wraps below zero to the last page, so with 3 pages index 0 goes to 2, and the slide runs the
    /// other way.
    /// </summary>
    public void PreviousInfo()
    {
        if (windows.Count > 1)
        {
            if (transitionCoroutine != null)
            {
                return;
            }

            int nextIndex = currentIndex - 1;
            if (nextIndex < 0)
            {
                nextIndex = (windows.Count - 1);
            }

            transitionCoroutine = StartCoroutine(TransitionWindow(nextIndex, false));
        }
    }

    /// <summary>
    /// Each frame nextOffset eases toward 0 through SmoothDamp with a 0.1 second smooth time. The
    /// next handle's anchors span nextOffset to nextOffset+1, and the current handle sits one full
    /// width beside it, so both slide together.
    /// </summary>
    private IEnumerator TransitionWindow(int toIndex, bool increasing = true)
    {
        OnSequenceWindowSwitched();        

        // Passing true keeps the interaction button disabled and leaves anchors to this loop.
        UpdateArt(true);

        SequencedInfoWindowContent currentElement = windows[currentIndex];
        SequencedInfoWindowContent nextElement = windows[toIndex];

        currentElement.Content.RectContents.SetParent(CurrentWindowHandle, false);
        currentElement.Content.RectContents.localScale = Vector3.one;

        nextElement.Content.RectContents.SetParent(NextWindowHandle, false);
        nextElement.Content.RectContents.localScale = Vector3.one;

        // Going forward, the next page starts at +1 and current at -1. When nextOffset is 0.5, the
        // next handle spans 0.5 to 1.5 and the current one -0.5 to 0.5.
        float nextOffset = -1;
        float currentOffset = 1;

        if (increasing)
        {
            nextOffset = 1;
            currentOffset = -1;
        }

        float velocity = 0;

        // The loop stops within 0.01 of the target; the final UpdateArt snaps the current handle
        // to full 0 to 1 anchors.
        while (Mathf.Abs(nextOffset) > 0.01f)
        {
            nextOffset = Mathf.SmoothDamp(nextOffset, 0, ref velocity, 0.1f);

            NextWindowHandle.anchorMin = new Vector2(nextOffset, 0f);
            NextWindowHandle.anchorMax = new Vector2(nextOffset + 1, 1f);

            CurrentWindowHandle.anchorMin = new Vector2(nextOffset + currentOffset, 0f);
            CurrentWindowHandle.anchorMax = new Vector2(nextOffset + currentOffset + 1, 1f);

            yield return null;
        }

        // The outgoing page is parked and the incoming page moved under the current handle before
        // the index changes.
        currentElement.Content.RectContents.SetParent(WindowRepo, false);
        nextElement.Content.RectContents.SetParent(CurrentWindowHandle, false);

        currentIndex = toIndex;

        // This must be cleared before UpdateArt, which resets anchors and re-enables the button
        // only when no transition is recorded.
        transitionCoroutine = null;

        ResetAutoForward();

        UpdateArt();
    }

    private void UpdateArt(bool isTransitioning = false)
    {
        if (!isTransitioning && transitionCoroutine == null)
        {            
            CurrentWindowHandle.anchorMin = new Vector2(0, 0);
            CurrentWindowHandle.anchorMax = new Vector2(1, 1);
        }

        if (InteractionButton != null)
        {
            // Clickable only when idle, the index is valid and the current page has an action.
            InteractionButton.interactable = !isTransitioning && transitionCoroutine == null && currentIndex < windows.Count && windows[currentIndex].OnContentClicked != null;
        }

        if (PreviousInfoButton != null)
        {
            // Previous and next buttons are active only when there is something to switch to.
            PreviousInfoButton.interactable = windows.Count > 1;
        }

        if (NextInfoButtion != null)
        {
            NextInfoButtion.interactable = windows.Count > 1;
        }


        // Dots are cloned from DotComp up to the page count and never destroyed; extras are
        // hidden, so after going from 5 pages to 3, dots 3 and 4 are deactivated.
        if (DotComp != null)
        {
            if (windows.Count > 0)
            {
                while (dots.Count < windows.Count)
                {
                    Image dot = instantiator.InstantiatePrefabForComponent<Image>(DotComp, DotComp.transform.parent);
                    dot.name = DotComp.name;
                    dots.Add(dot);
                }

                for(int i = (dots.Count - 1); i >= windows.Count; i--)
                {
                    dots[i].gameObject.SetActive(false);                    
                }

                for (int i = 0; i < dots.Count; i ++)
                {
                    if (i < windows.Count)
                    {
                        dots[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        dots[i].gameObject.SetActive(false);
                    }

                    // Only the dot at currentIndex gets the selected colour.
                    if (currentIndex != i)
                    {
                        dots[i].color = DotIdleColour;
                    }
                    else
                    {
                        dots[i].color = DotSelectedColour;
                    }
                }
            }
            else
            {
                // With no pages, every dot is hidden, including the template.
                foreach (Image col in dots)
                {
                    col.gameObject.SetActive(false);
                }
            }
        }
    }
}
