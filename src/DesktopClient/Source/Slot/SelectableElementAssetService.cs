/*
 * Builds UI pieces for a selectable element by matching its exact runtime type to character,
 * crystal or weapon and passing the element to that kind's factory. Info, focus and
 * selection-button creation return null for any other type, while avatars fall back to a plain
 * sprite. Selection-button sprites are loaded from Resources once per element type, and navigable
 * panel assets once per kind. Both are then served from dictionaries for the service's lifetime.
 * The info and focus panel factories are optional injections, so those create methods rely on the
 * factory for the element's kind having been provided.
 */
using DALRARA.SwitchBlade;
using System.Collections.Generic;
using UnityEngine;
using System;
using DALRARA.SwitchBlade.Util;

public class SelectableElementAssetService
{
    [SwitchBladeInjectOptional]
    InfoPanelCharacter.Factory infoPanelFactoryCharacter;
    [SwitchBladeInjectOptional]
    FocusPanelCharacter.Factory focusPanelFactoryCharacter;
    [SwitchBladeInject]
    FillableSlotAvatarSpine.Factory fillableAvatarFactorySpine;
    [SwitchBladeInject]
    SelectionButtonInfoCharacter.Factory selectionButtonInfoFactoryCharacter;

    [SwitchBladeInjectOptional]
    InfoPanelCrystal.Factory infoPanelFactoryCrystal;
    [SwitchBladeInjectOptional]
    FocusPanelCrystal.Factory focusPanelFactoryCrystal;
    [SwitchBladeInject]
    FillableSlotAvatarCrystal.Factory fillableAvatarFactoryCrystal;
    [SwitchBladeInject]
    SelectionButtonInfoCrystal.Factory selectionButtonInfoFactoryCrystal;

    [SwitchBladeInjectOptional]
    InfoPanelWeapon.Factory infoPanelFactoryWeapon;
    [SwitchBladeInjectOptional]
    FocusPanelWeapon.Factory focusPanelFactoryWeapon;
    [SwitchBladeInject]
    FillableSlotAvatarTile.Factory fillableAvatarFactoryWeapon;
    [SwitchBladeInject]
    SelectionButtonInfoWeapon.Factory selectionButtonInfoFactoryWeapon;

    [SwitchBladeInject]
    FillableSlotAvatarSprite.Factory fillableAvatarFactorySprite;

    /// <summary>
    /// Keyed by concrete element type, so the first element of a type decides the sprite every
    /// later element of that type gets, even if its own path differs.
    /// </summary>
    Dictionary<Type, Sprite> selectionButtonIconsNormal = new Dictionary<Type, Sprite>();
    Dictionary<Type, Sprite> selectionButtonIconsPressed = new Dictionary<Type, Sprite>();
    Dictionary<Type, Sprite> selectionButtonIconsSelected = new Dictionary<Type, Sprite>();
    Dictionary<SelectionType, NavigablePanelScriptable> flowLocations = new Dictionary<SelectionType, NavigablePanelScriptable>();

    /// <summary>
    /// Compares exact types, so a subclass of any of the wrappers maps to INVALID.
    /// </summary>
    private SelectionType GetSelectionType(Type objectType)
    {
        if (objectType == typeof(SelectableCharacterWrapper)) { return SelectionType.CHARACTER; }
        if (objectType == typeof(SelectableCrystalWrapper)) { return SelectionType.CRYSTAL; }
        if (objectType == typeof(SelectableWeaponWrapper)) { return SelectionType.WEAPON; }
            
        return SelectionType.INVALID;
    }

    /// <summary>
    /// Returns null for an INVALID element, so callers must handle getting no panel.
    /// </summary>
    public IDepthPanel CreateInfoPanel(ISelectableElement element, Action onClose)
    {
        switch (GetSelectionType(element.GetType()))
        {           
            case SelectionType.CHARACTER: return infoPanelFactoryCharacter.Create(onClose, (SelectableCharacterWrapper)element);            
            case SelectionType.CRYSTAL: return infoPanelFactoryCrystal.Create(onClose, (SelectableCrystalWrapper)element);
            case SelectionType.WEAPON: return infoPanelFactoryWeapon.Create(onClose, (SelectableWeaponWrapper)element);
        }

        return null;
    }

    public ISelectionButtonInfo CreateSelectionButtonInfo(ISelectableElement element, RectTransform parent)
    {
        return CreateSelectionButtonInfo(element, parent, null, false);
    }

    /// <summary>
    /// Passes highRes false, which makes CreateAvatar return the low-resolution sprite built from
    /// element.Avatar.
    /// </summary>
    public IFillableSlotAvatar CreateAvatar(ISelectableElement element, RectTransform parent)
    {
        return CreateAvatar(element, parent, null, false);
    }

    /// <summary>
    /// highRes is passed to the kind's factory unchanged. It defaults to true here, but the
    /// two-argument overload passes false.
    /// </summary>
    public ISelectionButtonInfo CreateSelectionButtonInfo(ISelectableElement element, RectTransform parent, CanvasCameraDepthHandler depthHandler, bool highRes = true)
    {
        switch (GetSelectionType(element.GetType()))
        {
            case SelectionType.CHARACTER: return selectionButtonInfoFactoryCharacter.Create(element, parent, depthHandler, highRes);            
            case SelectionType.CRYSTAL: return selectionButtonInfoFactoryCrystal.Create(element, parent, depthHandler, highRes);
            case SelectionType.WEAPON: return selectionButtonInfoFactoryWeapon.Create(element, parent, depthHandler, highRes);
            default: return null;
        }
    }

    public Sprite GetSelectionButtonNormal(ISelectableElement element)
    {
        Sprite icon;
        Type type = element.GetType();

        // A missing entry is loaded and stored even when Resources.Load finds nothing and yields
        // null, so a missing sprite is not retried.
        if (!selectionButtonIconsNormal.TryGetValue(type, out icon))
        {
            selectionButtonIconsNormal.Add(type, Resources.Load<Sprite>(element.SelectionButtonNormal));
            icon = selectionButtonIconsNormal[type];
        }

        return icon;
    }

    public Sprite GetSelectionButtonPressed(ISelectableElement element)
    {
        Sprite icon;
        Type type = element.GetType();

        if (!selectionButtonIconsPressed.TryGetValue(type, out icon))
        {
            selectionButtonIconsPressed.Add(type, Resources.Load<Sprite>(element.SelectionButtonPressed));
            icon = selectionButtonIconsPressed[type];
        }

        return icon;
    }

    public Sprite GetSelectionButtonSelected(ISelectableElement element)
    {
        Sprite icon;
        Type type = element.GetType();

        if (!selectionButtonIconsSelected.TryGetValue(type, out icon))
        {
            selectionButtonIconsSelected.Add(type, Resources.Load<Sprite>(element.SelectionButtonSelected));
            icon = selectionButtonIconsSelected[type];
        }

        return icon;
    }

    public NavigablePanelScriptable GetLocationInFlow(ISelectableElement element)
    {
        NavigablePanelScriptable flowLocation;
        SelectionType type = GetSelectionType(element.GetType());
        string path = "ScriptableObjects/NavigablePanels/";

        // Weapons and characters share the Team panel and crystals use Home. An INVALID kind keeps
        // the bare folder path, and whatever loads is cached per kind.
        if (!flowLocations.TryGetValue(type, out flowLocation))
        {
            switch (type)
            {
                case SelectionType.WEAPON:
                case SelectionType.CHARACTER:
                    path += "Team";
                    break;
                case SelectionType.CRYSTAL:
                    path += "Home";
                    break;
            }

            flowLocations.Add(type, Resources.Load<NavigablePanelScriptable>(path));
            flowLocation = flowLocations[type];
        }

        return flowLocation;
    }

    public IFocusInfoPanel CreateFocusInfoPanel(ISelectableElement element, FocusComp focusComp)
    {
        switch (GetSelectionType(element.GetType()))
        {
            case SelectionType.CHARACTER:
                return focusPanelFactoryCharacter.Create(focusComp, (SelectableCharacterWrapper)element);                
            case SelectionType.CRYSTAL:
                return focusPanelFactoryCrystal.Create(focusComp, (SelectableCrystalWrapper)element);
            case SelectionType.WEAPON:
                return focusPanelFactoryWeapon.Create(focusComp, (SelectableWeaponWrapper)element);
        }

        return null;
    }   

    public IFillableSlotAvatar CreateAvatar(ISelectableElement element, RectTransform parent, CanvasCameraDepthHandler depthHandler, bool highRes = true)
    {
        // Low resolution skips the kind switch entirely and always builds a sprite avatar from the
        // small Avatar path.
        if(!highRes)
        {
            return fillableAvatarFactorySprite.Create(element.Avatar, parent);
        }
        
        switch (GetSelectionType(element.GetType()))
        {
            case SelectionType.CHARACTER:              
                return fillableAvatarFactorySpine.Create(element.ComplexAsset, element.SpineZoomUI, element.SpineOffsetUI, parent);
            case SelectionType.CRYSTAL:                
                return fillableAvatarFactoryCrystal.Create(element.ComplexAsset, parent, depthHandler);
            case SelectionType.WEAPON:
                return fillableAvatarFactoryWeapon.Create(element.ComplexAsset, parent, depthHandler);

            // Unknown kinds still get an avatar: a sprite built from ComplexAsset rather than
            // Avatar.
            default: return fillableAvatarFactorySprite.Create(element.ComplexAsset, parent);
        }
    }  

    /// <summary>
    /// Uses the character's full-screen zoom and offset instead of the slot values CreateAvatar
    /// uses.
    /// </summary>
    public IFillableSlotAvatar CreateFullScreenSpine(SelectableCharacterWrapper element, RectTransform parent)
    {
        return fillableAvatarFactorySpine.Create(element.ComplexAsset, element.SpineZoomFullUI, element.SpineOffsetFullUI, parent);
    }

    /// <summary>
    /// INVALID is what GetSelectionType returns for any unrecognised type, and the create methods
    /// treat it as their fallback case.
    /// </summary>
    private enum SelectionType
    {
        CHARACTER = 0,
        CRYSTAL,
        WEAPON,
        INVALID
    }
}
