/*
 * Builds the navigation tray, with one button per injected panel, and settles its state from two
 * sets of competing lens requests. Tray lenses decide whether the tray animates open and whether
 * it takes input. Button lenses decide which button shows as selected. In each set the highest
 * priority wins. Each request method recalculates at once and hands its refresh to the lens's
 * Always callback. Opening waits for the animator to settle before buttons are told the tray is
 * open; closing cancels any pending open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DALRARA.SwitchBlade.Util;
using Zenject;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;

public class NavOverlay : SwitchBladeInitializableBehaviour
{
    public Transform NavTray;
    public CanvasGroup CanvasGroup;

    public Canvas canvas;

    public NavigationTrayButton NavButton;

    public Animator NavOverlayAnimator;

    [SwitchBladeInject]
    List<NavigablePanelScriptable> panels;

    [SwitchBladeInject]
    IInstantiator instantiator;

    /// <summary>
    /// Creates the overlay from the resource prefab through the injected instantiator, so the new
    /// overlay is injected like other bound objects.
    /// </summary>
    public class Factory : IFactory<NavOverlay>
    {
        [SwitchBladeInject]
        IInstantiator instantiator;

        public NavOverlay Create()
        {
            var overlay = instantiator.InstantiatePrefabResourceForComponent<NavOverlay>("Prefabs/UI/NavOverlay");
            return overlay;
        }
    }

    /// <summary>
    /// Holds the running open coroutine, or null; a non-null value stops UpdateTrayState from
    /// starting a second one.
    /// </summary>
    Coroutine trayAnimation;

    PanelNavigationController controller;

    LensManager<NavTrayButtonFocusLens> trayFocusLenses = new LensManager<NavTrayButtonFocusLens>();

    List<NavigationTrayButton> navButtons = new List<NavigationTrayButton>();

    protected override void Initialized()
    {
        // Every panel except the last gets a clone of the NavButton template parented under
        // NavTray; the last panel reuses the template. For three panels, panels 0 and 1 get clones
        // and panel 2 gets the template. An empty panel list builds no buttons.
        for (int i = 0; i < panels.Count; i++)
        {
            var panel = panels[i];
            var gameObject = NavButton.gameObject;

            if (i != panels.Count - 1)
            {
                gameObject = instantiator.InstantiatePrefab(NavButton.gameObject, NavTray) as GameObject;
            }

            // Moving each button to the last index taken from NavTray's child count keeps the
            // buttons in panel order.
            gameObject.transform.SetSiblingIndex(NavTray.childCount - 1);

            var navButton = gameObject.GetComponent<NavigationTrayButton>();

            navButtons.Add(navButton);
            navButton.SetupButton(panel, canvas);
        }

        UpdateTrayState();
        RefreshNavButtonSelected();
    }

    public RectTransform GetTrayButtonTransform(NavigablePanelScriptable fromPanel)
    {
        // Returns the first button whose panel matches, or null if none does.
        for (int i = 0; i < navButtons.Count; i++)
        {
            if (fromPanel == navButtons[i].Panel)
            {
                return navButtons[i].GetComponent<RectTransform>();
            }
        }

        return null;
    }

    LensManager<NavTrayOverrideLens> navTrayManager = new LensManager<NavTrayOverrideLens>();


    void UpdateTrayState()
    {
        if(navTrayManager.Lenses.Count > 0)
        {
            //// Bind strongest override
            NavTrayOverrideLens overrideLens = (NavTrayOverrideLens)navTrayManager.Lenses[0];
            // The strongest lens is the one with the highest Priority; on a tie the earlier one in
            // the list stays, so priorities 0, 2, 2 select index 1.
            for (int i = 1; i < navTrayManager.Lenses.Count; i ++)
            {
                NavTrayOverrideLens checkLens = (NavTrayOverrideLens)navTrayManager.Lenses[i];

                if (checkLens.Priority > overrideLens.Priority)
                {
                    overrideLens = checkLens;
                }
            }

            if(NavOverlayAnimator != null)
            {
                if (overrideLens.ShowTray)
                {
                    if (trayAnimation == null)
                    {
                        trayAnimation = this.StartCoroutine(OpenTrayAnimation());
                    }
                }
                else
                {
                    CloseTrayAnimation();
                }
            }

            if (CanvasGroup != null)
            {
                CanvasGroup.interactable = overrideLens.IsInteractable;
                CanvasGroup.blocksRaycasts = overrideLens.IsInteractable;
            }

            foreach (NavigationTrayButton button in navButtons)
            {
                button.UpdateCachedTrayInteractable(overrideLens.IsInteractable);
            }
        }
        else
        {
            // With no lenses the tray closes and every button is told it is not interactable; the
            // CanvasGroup is changed only when an animator is assigned.
            if(NavOverlayAnimator != null)
            {
                CloseTrayAnimation();

                CanvasGroup.interactable = false;
                CanvasGroup.blocksRaycasts = false;
            }

            foreach (NavigationTrayButton navButton in navButtons)
            {
                navButton.UpdateCachedTrayInteractable(false);
            }
        }
    }

    IEnumerator OpenTrayAnimation()
    {
        NavOverlayAnimator.SetBool("Active", true);

        // Waits frame by frame until the base layer is in the NavOverlayTrayActive state and no
        // longer in a transition.
        while (!NavOverlayAnimator.GetCurrentAnimatorStateInfo(0).IsName("NavOverlayTrayActive") || (NavOverlayAnimator.GetCurrentAnimatorStateInfo(0).IsName("NavOverlayTrayActive") && NavOverlayAnimator.IsInTransition(0)))
            yield return null;

        foreach (NavigationTrayButton button in navButtons)
        {
            button.UpdateCachedTrayState(true);
        }

        // Clearing the handle lets a later UpdateTrayState start a fresh open.
        trayAnimation = null;
    }

    public void ConfigureHighlight(NavigablePanelScriptable scriptable, IObservableValue<bool> highlight)
    {
        // Initialize is called before navButtons is read, since Initialized is what fills it.
        Initialize();
        foreach (NavigationTrayButton button in navButtons)
        {
            // Only the button for the given panel keeps the highlight; every other button gets
            // null, and a null panel clears them all.
            if (scriptable != null && button.Panel == scriptable)
            {
                button.ConfigureHighlight(highlight);
            }
            else
            {
                button.ConfigureHighlight(null);
            }
        }
    }

    public void ConfigureLocks(NavigablePanelScriptable exceptFor)
    {
        foreach (NavigationTrayButton button in navButtons)
        {
            // A null panel unlocks every button; otherwise every button except the one for that
            // panel is locked.
            if (exceptFor == null)
            {
                button.IsLocked = false;
            }
            else
            {
                button.IsLocked = exceptFor != button.Panel;
            }
        }
    }

    void CloseTrayAnimation()
    {
        // A pending open is stopped first, so it cannot finish later and mark the buttons open
        // after the tray has closed.
        if(trayAnimation != null)
        {
            this.StopCoroutine(trayAnimation);
            trayAnimation = null;
        }

        NavOverlayAnimator.SetBool("Active", false);

        foreach (NavigationTrayButton button in navButtons)
        {
            button.UpdateCachedTrayState(false);
        }
    }

    public NavTrayOverrideLens RequestTray(int Priority, bool ShowTray, bool IsInteractable)
    {
        Initialize();
        NavTrayOverrideLens thisLens = navTrayManager.CreateLens();

        thisLens.Priority = Priority;
        thisLens.ShowTray = ShowTray;
        thisLens.IsInteractable = IsInteractable;

        // The refresh is handed to the lens's Always callback and also run right away, so the new
        // request takes effect at once.
        thisLens.Always(() =>
        {
            UpdateTrayState();
        });

        UpdateTrayState();

        return thisLens;
    }

    /// <summary>
    /// A null Target means that, while this lens wins, no button is shown as selected.
    /// </summary>
    public NavTrayButtonFocusLens RequestButton(int Priority, NavigablePanelScriptable Target = null)
    {
        Initialize();
        NavTrayButtonFocusLens lens = trayFocusLenses.CreateLens();
        lens.Priority = Priority;
        lens.Target = Target;

        lens.Always(() =>
        {
            RefreshNavButtonSelected();
        });

        RefreshNavButtonSelected();

        return lens;
    }

    public void RefreshNavButtonSelected ()
    {
        var allLenses = trayFocusLenses.Lenses;
        NavTrayButtonFocusLens toSet = null;
        for(int i = 0; i < allLenses.Count; i ++)
        {
            NavTrayButtonFocusLens lens = (NavTrayButtonFocusLens)allLenses[i];
            
            // Highest Priority wins, and the earliest lens wins a tie because the comparison is
            // strict; with no lenses, toSet stays null and every button is deselected.
            if(toSet == null || toSet.Priority < lens.Priority)
            {
                toSet = lens;
            }
        }

        foreach (NavigationTrayButton button in navButtons)
        {
            bool isNowSelected = false;
            if (toSet != null)
            {
                isNowSelected = toSet.Target == button.Panel;
            }

            button.SetSelected(isNowSelected);
        }
    }

    public void TriggerTrayButtonBounce (NavigablePanelScriptable fromScriptable)
    {
        foreach(NavigationTrayButton button in navButtons)
        {
            // Every button matching the panel gets the Bounce trigger.
            if(button.Panel == fromScriptable)
            {
                button.Animator.SetTrigger("Bounce");
            }
        }
    }

}
