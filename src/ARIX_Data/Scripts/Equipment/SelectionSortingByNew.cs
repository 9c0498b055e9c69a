/*
 * Orders elements for a slot with sub-category matches first and, within each group, new items
 * before the rest, keeping input order among equal keys.
 */
using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade.Util.Lenses;

public class SelectionSortingByNew : ISelectionSortingMetric
{
    public string LocalizedId
    {
        get
        {
            return "sorting_new";
        }
    }

    public List<ILens<ISelectableElement>> GetSortedElements(IEnumerable<ILens<ISelectableElement>> elements, IUISlot slot)
    {
        return elements.OrderBy(o => !o.Data.ValidateSubCategory(slot)).ThenBy(o => o.Data.IsNew ? 0 : 1).ToList();
    }
}
