/*
 * Two sorting metrics for SelectionPanel. Each puts elements valid for the given slot first,
 * because the key is negated and false orders before true. Within each group, elements are ordered
 * descending by a value resolved from the element: star tier for one metric, level for the other.
 * LocalizedId is the key used to label the sort button.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// How selectables should be sorted within a selection panel.
/// </summary>
public class SelectionSortingByStarRating : ISelectionSortingMetric {
    public string LocalizedId => "sorting_tier";
    public List<ILens<ISelectableElement>> GetSortedElements(IEnumerable<ILens<ISelectableElement>> elements, IUISlot forSlot) {
        return elements.OrderBy(o => !o.Data.ValidateSubCategory(forSlot)).ThenByDescending(o => {
            o.Data.TryResolve(out SelectableStarTier gear, true);
            return gear.Tier;
        }).ToList();
    }
}

/// <summary>
/// How selectables should be sorted within a selection panel.
/// </summary>
public class SelectionSortingByLevel : ISelectionSortingMetric {
    public string LocalizedId => "sorting_level";
    public List<ILens<ISelectableElement>> GetSortedElements(IEnumerable<ILens<ISelectableElement>> elements, IUISlot forSlot) {
        return elements.OrderBy(o => !o.Data.ValidateSubCategory(forSlot)).ThenByDescending(o => {
            o.Data.TryResolve(out int level, true);
            return level;
        }).ToList();
    }
}
