/*
 * Shows an auto-scrolling credits page as a navigable depth panel. The nested factory claims an
 * instance from a pool, pushes it onto the navigation controller, stores the close callback and
 * builds a back button that pops the panel. While the panel is enabled, LateUpdate scrolls the
 * content downward at a fixed pixel speed unless the user is dragging or a pause coroutine is
 * running. After a drag, the pause waits for the fling to slow and then for a real-time delay.
 * CleanPanel returns the instance to the pool.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using Zenject;

public class CreditsPanel : DepthPanel {
    public class Factory:IFactory<System.Action,CreditsPanel> {
        [SwitchBladeInject]
        private IInstantiator instantiator;

        [SwitchBladeInject]
        private PoolingService pool;

        [SwitchBladeInject]
        private Transform poolRoot;

        [SwitchBladeInject]
        private BackButton.Factory backButtonFactory;

        [SwitchBladeInject]
        private PanelNavigationController navController;

        public CreditsPanel Create(System.Action onClose){
            // Instantiate is passed as the creation callback the pool uses when it has no instance
            // to hand out.
            CreditsPanel res = pool.Claim(Instantiate,poolRoot);
            navController.PushDepthPanel(res);
            res.onCancel = onClose;
            res.backButton = backButtonFactory.Create(navController.PopPanel,navController.GetHighlight());
            // Detaches the panel from the pool root once it has been claimed.
            res.transform.SetParent(null);
            return res;
        }

        public CreditsPanel Instantiate(){
            // The prefab's DepthPanel component must actually be a CreditsPanel, or the cast below
            // throws.
            DepthPanel prefab = instantiator.InstantiatePrefabResourceForComponent<DepthPanel>("Prefabs/UI/CreditsPanel");
            return (CreditsPanel)prefab;
        }
    }

    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private float scrollSpeed;
    [SerializeField]
    private RectTransform content;
    public float timeBeforeResumeScroll = 3f;
    public float minimumVelocityTheshold = 10f;

    [SwitchBladeInject]
    private PoolingService pool;

    /// <summary>
    /// Null means auto-scrolling is allowed; a running pause coroutine holds the scroll still.
    /// </summary>
    private Coroutine scrollpaused;
    private bool scrollIsBeingDragged;

    protected override void Initialized ()
    {
        // RectOffset is a reference type, so temp and padding are the same object and both lines
        // edit one padding, setting left and right to the basic margin.
        RectOffset temp = MainPanelMargins.padding;
        int padding = Mathf.RoundToInt(UserInterfaceConstants.BasicMargins.x);
        MainPanelMargins.padding.right = padding;
        temp.left = padding;

        if (isActiveAndEnabled) {
            InitializedThenEnabled ();
        }
    }

    protected override void InitializedThenEnabled ()
    {
        base.InitializedThenEnabled ();
        // Opening the panel starts with a pause, so the top of the credits stays visible for
        // timeBeforeResumeScroll before scrolling begins.
        scrollpaused = StartCoroutine (PauseCreditScroll ());
        scrollRect.verticalNormalizedPosition = 1f;
    }

    public void LateUpdate(){
        float contentHeight = content.rect.height;
        if(!scrollIsBeingDragged && scrollpaused == null && scrollRect.verticalNormalizedPosition > 0f){
            // Converts pixels per second into normalized units. For example, a speed of 50 with
            // content 2000 tall moves 0.025 per second, stopping at 0, the bottom.
            float normalizedSpeed = scrollSpeed / contentHeight;
            scrollRect.verticalNormalizedPosition -= normalizedSpeed * Time.deltaTime;
        }
    }

    public void OnDragBegin(){
        scrollIsBeingDragged = true;
        // The field keeps its stopped coroutine reference, but the drag flag blocks scrolling
        // until OnDragEnd replaces the reference.
        if(scrollpaused != null){StopCoroutine(scrollpaused);}
    }

    public void OnDragEnd(){
        scrollIsBeingDragged = false;
        scrollpaused = StartCoroutine (PauseCreditScroll ());
    }

    /// <summary>
    /// First waits while the ScrollRect is still coasting above the velocity threshold. It then
    /// waits in real time, unaffected by time scale, before clearing the field to resume scrolling.
    /// </summary>
    private IEnumerator PauseCreditScroll(){
        while(scrollRect.velocity.magnitude > minimumVelocityTheshold){
            yield return null;
        }
        yield return new WaitForSecondsRealtime(timeBeforeResumeScroll);
        scrollpaused = null;
    }

    public override void CleanPanel ()
    {
        base.CleanPanel ();
        pool.Release(this);
    }
}
