/*
 * A UI slot view bound to an IUISlot. Whenever the slot changes, SetupArt rebuilds the name, empty
 * image, avatar and info widgets and raises the element, slot and tier events. Hold lenses from
 * RequestHold freeze these refreshes, and each lens triggers SetupArt when it ends. Active
 * switches between building art and clearing it. A pointing finger appears while the highlight
 * observable and the button's interaction state are both true, and is removed otherwise.
 */
using System;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DALRARA.SwitchBlade.Util;

public class FillableSlot:SwitchBladeInitializableBehaviour, IStarTierProvider, IUISlotProvider, ISelectableElementProvider {
    [SerializeField]
    private bool useHighResAsset = true;

    public ObservableButton Button;
    public TextMeshProUGUI SlotName;
    public Image EmptySlotImage;
    public RectTransform SlotArtArea;
    public RectTransform InfoArea;

    private ISelectionButtonInfo currentInfo;
    private IUISlot linkedSlot;
    private IFillableSlotAvatar currentAvatar;
    /// <summary>
    /// While any lens exists, SetupArt does nothing.
    /// </summary>
    private LensManager<Lens> holdOverrides = new LensManager<Lens>();
    private bool active;
    [SwitchBladeInject]
    private IEmptySlotProvider emptySlotProvider;
    [SwitchBladeInject]
    private SelectableElementAssetService prefabService;
    [SwitchBladeInject]
    private CanvasCameraDepthHandler depthHandler;
    public BaseDispatcher SetupAdditionalArtFilled;
    public BaseDispatcher SetupAdditionalArtEmpty;
    [SwitchBladeInject]
    private MMMLocalizationHelper localizationHelper;
    [SwitchBladeInject]
    private PointyFinger.Factory pointyFingerFactory;
    private PointyFinger pointyFinger;
    private Coroutine waitToBuildPointyFinger;
    private IObservableValue<bool> isHighlight;

    public event Action<int> OnTierUpdate = delegate {};
    public event Action<IUISlot> OnSlotUpdate = delegate {};
    public event Action<ISelectableElement> OnElementUpdate = delegate {};

    public IUISlot LinkedSlot {
        get {
            return linkedSlot;
        }
        // Unsubscribes from the old slot before subscribing to the new one, so handlers never
        // double up, and refreshes immediately.
        set {
            IUISlot previous = linkedSlot;
            if (previous != null) {
                previous.SlotChanged -= SetupArt;
            }
            linkedSlot = value;
            SetupArt ();
            if (linkedSlot != null) {
                linkedSlot.SlotChanged += SetupArt;
            }
        }
    }
    public bool Active {
        get {
            return active;
        }
        set {
            bool previous = active;
            active = value;
            // Only real changes act: true builds the art, false clears it.
            if (previous == active) {
                return;
            }
            if (active) {
                SetupArt ();
            } else {
                CleanSlot ();
            }
        }
    }

    public bool IsHolding {
        get {
            return holdOverrides.AnyLensesExist ();
        }
    }

    protected override void Initialized(){
        Button.CurrentInteractionState.OnValueChanged += UpdatePointyFinger;
    }

    public Lens RequestHold(){
        Lens toReceive = holdOverrides.CreateLens ();
        // SetupArt returns early while any hold lens remains, so the refresh only takes effect
        // once no lens exists.
        toReceive.Always (() => {
            SetupArt ();
        });
        return toReceive;
    }

    private void SetupArt(){
        if (holdOverrides.AnyLensesExist ()) {
            return;
        }
        // Element and slot events fire even when the slot is inactive; only the tier is forced to
        // 0 below.
        if(linkedSlot == null || linkedSlot.Element == null){
            OnElementUpdate(null);
        }else{
            OnElementUpdate(linkedSlot.Element.Data);
        }
        OnSlotUpdate (linkedSlot);
        if(linkedSlot != null){
            ConfigureSlotFilledArt ();
        }
        // An unlinked or inactive slot reports tier 0 and builds no avatar.
        if(linkedSlot == null || !active){
            OnTierUpdate(0);
            return;
        }
        if(linkedSlot.Element == null){
            // The empty name comes from the profile's ID in the menu category, upper-cased.
            if(SlotName != null){SlotName.text = localizationHelper.GetLocalizedString(emptySlotProvider.EmptySlotProfile.LocalizedID,LocalizedTextCategory.menu.ToString()).ToUpper();}
            if(EmptySlotImage != null){EmptySlotImage.sprite = emptySlotProvider.EmptySlotProfile.Avatar;}
            if(currentAvatar != null){currentAvatar.ReturnToPool();currentAvatar = null;}
            if(currentInfo != null){currentInfo.ReturnToPool();currentInfo = null;}
        }else{
            // The name key is the element's LocalizationID plus "_name"; for example, an ID of
            // sword looks up sword_name in the content category.
            if(SlotName != null){SlotName.text = localizationHelper.GetLocalizedString(linkedSlot.Element.Data.LocalizationID + "_name",LocalizedTextCategory.content.ToString()).ToUpper();}
            if(EmptySlotImage != null){EmptySlotImage.sprite = null;}
            // The previous avatar is returned to the pool before a new one is created.
            if(currentAvatar != null){currentAvatar.ReturnToPool();}
            currentAvatar = prefabService.CreateAvatar(linkedSlot.Element.Data,SlotArtArea,depthHandler,useHighResAsset);
            if(currentInfo != null){currentInfo.ReturnToPool();}
            if(InfoArea != null){currentInfo = prefabService.CreateSelectionButtonInfo(linkedSlot.Element.Data,InfoArea,depthHandler,true);}
        }
        OnTierUpdate(Current);
    }

    private void ConfigureSlotFilledArt(){
        bool isEmpty = (linkedSlot.Element == null);
        if(isEmpty && SetupAdditionalArtEmpty != null){
            SetupAdditionalArtEmpty.Dispatch();
        }
        if(!isEmpty && SetupAdditionalArtFilled != null){
            SetupAdditionalArtFilled.Dispatch();
        }
        if(EmptySlotImage != null){
            EmptySlotImage.gameObject.SetActive(isEmpty);
        }
    }

    /// <summary>
    /// A slot with no avatar counts as loaded.
    /// </summary>
    public bool IsFullyLoaded {
        get {
            if (currentAvatar == null) {
                return true;
            }
            return currentAvatar.FullyLoaded;
        }
    }

    /// <summary>
    /// Requires a linked slot; Current checks linkedSlot before using this.
    /// </summary>
    public bool IsEmpty {
        get {
            return linkedSlot.Element == null;
        }
    }

    /// <summary>
    /// Star rating of the slotted element, or 0 when the slot is unlinked or empty.
    /// </summary>
    public int Current{
        get{
            if(linkedSlot == null || IsEmpty){
                return 0;
            }
            return linkedSlot.Element.Data.StarRating;
        }
    }

    public IUISlot CurrentSlot{
        get{
            return linkedSlot;
        }
    }

    public ISelectableElement ReferenceElement {
        get {
            if (linkedSlot == null || linkedSlot.Element == null) {
                return null;
            }
            return linkedSlot.Element.Data;
        }
    }

    /// <summary>
    /// Clears the name, sprite and avatar, but leaves the info widget in place.
    /// </summary>
    private void CleanSlot(){
        if(SlotName != null){SlotName.text = string.Empty;}
        if(EmptySlotImage != null){EmptySlotImage.sprite = null;}
        if(currentAvatar != null){currentAvatar.ReturnToPool();currentAvatar = null;}
    }

    /// <summary>
    /// Moves the subscription to the new observable and re-evaluates the finger at once.
    /// </summary>
    public void ConfigureHighlight (IObservableValue<bool> toObservable)
    {
        if(isHighlight != null){
            isHighlight.OnValueChanged -= UpdatePointyFinger;
        }
        isHighlight = toObservable;
        UpdatePointyFinger ();
        if (isHighlight != null) {
            isHighlight.OnValueChanged += UpdatePointyFinger;
        }
    }

    /// <summary>
    /// Releases subscriptions and tells the linked slot to clean up when this view is destroyed.
    /// </summary>
    private void OnDestroy(){
        if (linkedSlot != null) {
            linkedSlot.SlotChanged -= SetupArt;
            linkedSlot.Cleanup ();
        }
        if(isHighlight != null){
            isHighlight.OnValueChanged -= UpdatePointyFinger;
            isHighlight = null;
        }
        Button.CurrentInteractionState.OnValueChanged -= UpdatePointyFinger;
    }

    private void UpdatePointyFinger(){
        if (isHighlight != null && isHighlight.Current) {
            if (Button.CurrentInteractionState.Current) {
                if (pointyFinger == null) {
                    // Created lazily, one layer above the slot's canvas layer, so it draws over
                    // the slot art.
                    pointyFinger = pointyFingerFactory.Create (depthHandler.Canvas.worldCamera, SlotArtArea, depthHandler.Layer + 1);
                }
            } else {
                if (pointyFinger != null) {
                    pointyFinger.EndPointyFinger ();
                    pointyFinger = null;
                }
            }
        } else {
            if (pointyFinger != null) {
                pointyFinger.EndPointyFinger ();
                pointyFinger = null;
            }
        }
    }
}
