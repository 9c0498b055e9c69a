/*
 * A UI-selectable item. It carries localization and asset IDs, star rating, state flags such as
 * in-use and new, Spine framing and selection button skins, and hooks for focus button overrides,
 * slot validation and cleanup; onChange signals updates.
 */
using System;
using UnityEngine;
using DALRARA.SwitchBlade;

/// <summary>
/// Extending IEquatable means implementers must supply Equals against other selectable elements.
/// </summary>
public interface ISelectableElement : ISwitchBladeWrapper, IEquatable<ISelectableElement>
{
    string LocalizationID { get; }

    string Avatar { get; }
    string ComplexAsset { get; }

    string EquipLocalizedID { get; }
    string UnequipLocalizedID { get; }
    string InfoLocalizedID { get; }

    int StarRating { get; }
    string InstanceID { get; }
    
    event Action onChange;

    bool InUse { get; }
    bool IsSwappable { get; }
    bool IsNew { get; }
    bool IsRemovable { get; }

    Vector2 SpineOffsetUI { get; }
    float SpineZoomUI { get; }
    
    string SelectionButtonNormal { get; }
    string SelectionButtonPressed { get; }
    string SelectionButtonSelected { get; }
    
    void FlagAsOld();
    
    FocusButtonOverride GetMainFocusButtonOverride();

    bool ValidateSubCategory(IUISlot againstSlot);

    void Cleanup();
}
