/*
 * A localized sort that orders element lenses into a new list for a given UI slot.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;

public interface ISelectionSortingMetric
{
    string LocalizedId { get; }
    List<ILens<ISelectableElement>> GetSortedElements(IEnumerable<ILens<ISelectableElement>> elements, IUISlot forSlot);
}
