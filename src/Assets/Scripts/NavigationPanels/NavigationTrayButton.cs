/*
 * Navigation tray button bound to one panel description. It shows the panel's localized name and
 * icons, switches to that panel on click, and sums breadcrumb counts into a notification badge.
 * Its animator and clickability follow the lock, selection and controller interaction states. A
 * pointing finger appears while a highlight flag is true and the button is unlocked, unselected,
 * and on an up, interactable tray. The finger waits for the idle animation before it is built.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NavigationTrayButton : SwitchBladeInitializableBehaviour
{
    public Button Button;
    public TMPro.TextMeshProUGUI Text;
    public Image Icon;
    public Image IconPressed;
    public Image IconSelected;

    public RectTransform pointyFingerLocation;

    public Animator Animator;

    private bool isSelected;

    private NavigablePanelScriptable panel;
    public NavigablePanelScriptable Panel { get { return panel; } }

    public NotificationBadge NotificationBadge;

    [SwitchBladeInjectOptional]
    private PanelNavigationController navController;
    [SwitchBladeInject]
    private InterfaceAnimationSpeedController speedController;
    [SwitchBladeInject]
    private BreadcrumbManager breadcrumbManager;

    private List<IObservableValue<int>> listeningTo;

    [SwitchBladeInject]
    private MMMLocalizationHelper localizationHelper;

    [SwitchBladeInject]
    private PointyFinger.Factory pointyFingerFactory;
    private PointyFinger pointyFinger;

    private Coroutine waitToBuildPointyFinger;

    [SwitchBladeInjectOptional]
    private CanvasCameraDepthHandler depthHandler;
    private Canvas canvas;

    private IObservableValue<bool> isHighlight;

    private bool isLocked;
    public bool IsLocked
    {
        get { return isLocked; }
        set
        {
            bool lastValue = isLocked;
            isLocked = value;

            // Refreshes only when the value actually changes.
            if (lastValue != isLocked)
            {
                UpdateInteractionState();
                UpdatePointyFinger();
            }
        }
    }

    private bool isTrayUp;
    private bool isTrayInteractable;

    protected override void Initialized()
    {
        // Subscribes to speed changes right away when already enabled; OnDisable unsubscribes.
        if (isActiveAndEnabled)
        {
            InitializedThenEnabled();
        }
    }

    protected override void InitializedThenEnabled()
    {
        speedController.onSeqencePanelSpeedChange += UpdateAnimationSpeed;
    }

    private void OnDisable()
    {
        speedController.onSeqencePanelSpeedChange -= UpdateAnimationSpeed;
    }

    private void OnDestroy()
    {
        if (listeningTo != null)
        {
            foreach (IObservableValue<int> observable in listeningTo)
            {
                observable.OnValueChanged -= UpdateNotificationBadge;
            }
        }

        if (isHighlight != null)
        {
            isHighlight.OnValueChanged -= UpdatePointyFinger;
            isHighlight = null;
        }

        // Ends any finger still shown so it doesn't outlive the button.
        if (pointyFinger != null)
        {
            pointyFinger.EndPointyFinger();
        }
    }

    public void SetSelected(bool setTo)
    {
        isSelected = setTo;

        UpdateInteractionState();
        UpdatePointyFinger();
    }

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

    public void UpdateCachedTrayState(bool setTo)
    {
        isTrayUp = setTo;
        UpdatePointyFinger();
    }

    public void UpdateCachedTrayInteractable(bool setTo)
    {
        isTrayInteractable = setTo;
        UpdatePointyFinger();
    }

    private void UpdatePointyFinger()
    {
        // Requires the optional depth handler and a true highlight; otherwise any finger or
        // pending build is removed.
        if (depthHandler != null && isHighlight != null && isHighlight.Current)
        {
            if (!isLocked && !isSelected && isTrayUp && isTrayInteractable)
            {
                // Building is deferred to SetupPointyFinger, and the checks stop a second build
                // from starting while one is waiting.
                if (pointyFinger == null && waitToBuildPointyFinger == null)
                {
                    waitToBuildPointyFinger = StartCoroutine(SetupPointyFinger());
                }
            }
            else if (waitToBuildPointyFinger != null)
            {
                StopCoroutine(waitToBuildPointyFinger);
                waitToBuildPointyFinger = null;
            }
            else if (pointyFinger != null)
            {
                pointyFinger.EndPointyFinger();
                pointyFinger = null;
            }
        }
        else
        {
            if (pointyFinger != null)
            {
                pointyFinger.EndPointyFinger();
                pointyFinger = null;
            }
            if (waitToBuildPointyFinger != null)
            {
                StopCoroutine(waitToBuildPointyFinger);
                waitToBuildPointyFinger = null;
            }
        }
    }

    private IEnumerator SetupPointyFinger()
    {
        // && binds tighter than ||, so this waits while layer 0 isn't in the idle state, is idle
        // but transitioning, or the tray is down.
        while (!Animator.GetCurrentAnimatorStateInfo(0).IsName("NavigationTrayButtonIdle")
            || (Animator.GetCurrentAnimatorStateInfo(0).IsName("NavigationTrayButtonIdle")
                && Animator.IsInTransition(0)
                || !isTrayUp))
        {
            yield return null;
        }

        // Uses the canvas from SetupButton and sits one layer above the depth handler.
        pointyFinger = pointyFingerFactory.Create(
            canvas.worldCamera, pointyFingerLocation, depthHandler.Layer + 1);

        waitToBuildPointyFinger = null;
    }

    public void UpdateAnimationSpeed()
    {
        Animator.speed = speedController.GetSequencePanelSpeed();
    }

    public void SetupButton(NavigablePanelScriptable panel, Canvas canvas)
    {
        string text = localizationHelper.GetLocalizedString(
            panel.LocalizedID, LocalizedTextCategory.menu.ToString());

        // The localized name also becomes the GameObject's name; the label shows it in upper case.
        name = text;
        Text.text = text.ToUpper();
        Icon.sprite = panel.Icon;
        IconPressed.sprite = panel.IconPressed;
        IconSelected.sprite = panel.IconSelected;
        this.panel = panel;
        this.canvas = canvas;

        if (navController != null)
        {
            Button.onClick.AddListener(() => navController.ChangePanel(panel));
            navController.onLockChange += UpdateInteractionState;
        }

        // One breadcrumb observable is collected per notify type of the panel.
        List<IObservableValue<int>> forValue = new List<IObservableValue<int>>();
        foreach (BreadcrumbType type in panel.NotifyForValue) {
            forValue.Add(breadcrumbManager.GetObservable(type));
        }
        ConfigureNotificationBadge(forValue);

        UpdatePointyFinger();
    }

    public void UpdateInteractionState() {
        Animator.SetBool("Locked", isLocked);
        Animator.SetBool("Selected", isSelected);
        if (navController != null)
        {
            Animator.SetBool("NonInteractable", navController.NonInteractive);
            // A selected button can't be clicked, so the current panel can't be re-chosen.
            Button.interactable = !navController.NonInteractive && !isSelected && !isLocked;
        }
        else
        {
            Button.interactable = !isSelected && !isLocked;
        }
    }

    public void ConfigureNotificationBadge(List<IObservableValue<int>> forValue)
    {
        listeningTo = forValue;
        foreach(IObservableValue<int> observable in listeningTo)
        {
            observable.OnValueChanged += UpdateNotificationBadge;
        }

        UpdateNotificationBadge();
    }

    public void UpdateNotificationBadge()
    {
        // The badge shows the sum, for example counts 2 and 0 show "2". An empty list or an
        // all-zero total hides it.
        int totalNotifications = 0;
        foreach (IObservableValue<int> observable in listeningTo)
        {
            totalNotifications += observable.Current;
        }

        if (totalNotifications > 0)
        {
            NotificationBadge.SetActive(true);
            NotificationBadge.UpdateBadgeText(totalNotifications.ToString());
        }
        else
        {
            NotificationBadge.SetActive(false);
        }
    }
}
