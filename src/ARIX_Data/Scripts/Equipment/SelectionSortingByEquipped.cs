/*
 * Orders elements for a slot with sub-category matches first, then items in use ahead of unused
 * ones; OrderBy is stable, so ties keep input order.
 */
using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade.Util.Lenses;

public class SelectionSortingByEquipped : ISelectionSortingMetric
{
    public string LocalizedId
    {
        get
        {
            return "sorting_equipped";
        }
    }

    public List<ILens<ISelectableElement>> GetSortedElements(IEnumerable<ILens<ISelectableElement>> elements, IUISlot forSlot)
    {
        return elements.OrderBy(o => !o.Data.ValidateSubCategory(forSlot)).ThenBy(o=> o.Data.InUse ? 0 : 1).ToList();        
    }    
}
