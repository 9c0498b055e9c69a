/*
 * Base panel that drives the Animator's "Active", "Dive" and "Sequence" bools to show, hide and
 * dive. Coroutines wait for the target state and call virtual Before and After hooks around each
 * transition, which subclasses override. The back button is made non-interactive before hiding,
 * interactive after showing, and non-interactive during sequence mode. Hiding to inactive ends in
 * CleanPanel. Animator speed follows the navigation controller's rate, or 1 when there is none.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using UnityEngine.UI;

public class DepthPanel:SwitchBladeInitializableBehaviour, IDepthPanel {
    [Header("Panel Components")]
    public Animator PanelAnimator;
    public LayoutGroup MainPanelMargins;
    public RectTransform MainPanel;

    /// <summary>
    /// These names must match state names in the Animator controller, or the transition waits never
    /// end.
    /// </summary>
    public string ActiveStateName = "InfoPanelActive";
    public string InactiveStateName = "InfoPanelInactive";
    public string DivingStateName = "InfoPanelTransitionUpIn";

    [NonSerialized]
    public BackButton backButton;
    [SwitchBladeInjectOptional]
    private PanelNavigationController navController;
    [SwitchBladeInject]
    private BackButtonController backButtonController;
    /// <summary>
    /// Held from SetSequence(true) until SetSequence(false), which must follow a true call.
    /// </summary>
    private Lens hideLens;

    public event Action OnSelectionListModification = delegate() {};

    /// <summary>
    /// Defaults to a no-op, so Cancel can be called before a close callback is assigned.
    /// </summary>
    public Action onCancel = () =>{};

    public void SetActive(bool setTo){
        if (navController != null) {
            PanelAnimator.speed = navController.GetPanelAnimationRate ();
        } else {
            PanelAnimator.speed = 1f;
        }
        if(setTo){
            StartCoroutine (TransitionToActive());
        }else{
            StartCoroutine (TransitionToInactive());
        }
    }

    public void SetDive(bool setTo){
        if (navController != null) {
            PanelAnimator.speed = navController.GetPanelAnimationRate ();
        } else {
            PanelAnimator.speed = 1f;
        }
        if(setTo){
            StartCoroutine (TransitionToDive());
        }else{
            StartCoroutine (TransitionFromDive());
        }
    }

    private IEnumerator TransitionToDive(){
        BeforeInactivation ();
        PanelAnimator.SetBool("Dive",true);
        // Keeps waiting while not in the diving state or while that state has already played
        // through. It exits as soon as a dive pass has started.
        while(!PanelAnimator.GetCurrentAnimatorStateInfo(0).IsName(DivingStateName) || (PanelAnimator.GetCurrentAnimatorStateInfo(0).IsName(DivingStateName) && PanelAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)){
            yield return null;
        }
        AfterInactivation ();
    }

    private IEnumerator TransitionFromDive(){
        BeforeActivation ();
        PanelAnimator.SetBool("Dive",false);
        // Ends on reaching the active state or on any layer-0 transition, so AfterActivation can
        // run while a transition is still playing.
        while(!PanelAnimator.GetCurrentAnimatorStateInfo(0).IsName(ActiveStateName) && !PanelAnimator.IsInTransition(0)){
            yield return null;
        }
        AfterActivation ();
    }

    private IEnumerator TransitionToActive(){
        BeforeActivation ();
        PanelAnimator.SetBool("Active",true);
        while(!PanelAnimator.GetCurrentAnimatorStateInfo(0).IsName(ActiveStateName) && !PanelAnimator.IsInTransition(0)){
            yield return null;
        }
        AfterActivation ();
    }

    private IEnumerator TransitionToInactive(){
        BeforeInactivation ();
        PanelAnimator.SetBool("Active",false);
        while(!PanelAnimator.GetCurrentAnimatorStateInfo(0).IsName(InactiveStateName) && !PanelAnimator.IsInTransition(0)){
            yield return null;
        }
        AfterInactivation ();
        // A panel hidden through SetActive(false) is always cleaned up afterwards; diving does not
        // clean it.
        CleanPanel();
    }

    public void SetSequence(bool setTo){
        PanelAnimator.SetBool("Sequence",setTo);
        if (setTo) {
            // The lens from the back button controller lasts for the whole sequence.
            hideLens = backButtonController.RequestLens ();
        } else {
            hideLens.Finish ();
            hideLens = null;
        }
        if (backButton != null) {
            backButton.SetInteractable(!setTo);
        }
    }

    public void ModifySelection(){
        OnSelectionListModification ();
    }

    public virtual void CleanPanel(){
        if (backButton != null) {
            backButton = null;
        }
    }

    public void Cancel(){
        onCancel ();
    }

    /// <summary>
    /// True only when the active state is reached and no transition is running.
    /// </summary>
    public bool IsFullyActive(){
        return PanelAnimator.GetCurrentAnimatorStateInfo (0).IsName (ActiveStateName) && !PanelAnimator.IsInTransition (0);
    }

    public virtual void BeforeActivation(){
        
    }

    public virtual void AfterActivation(){
        if (backButton != null) {
            backButton.SetInteractable (true);
        }
    }

    public virtual void BeforeInactivation(){
        if (backButton != null) {
            backButton.SetInteractable (false);
        }
    }

    public virtual void AfterInactivation(){
        
    }
}
