/*
 * Orders elements for a slot: elements that pass the slot's sub-category check come first, then
 * elements are grouped by the DamageType resolved from each element's data.
 */
using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;

public class SelectionSortingByColour : ISelectionSortingMetric
{
    public string LocalizedId
    {
        get
        {
            return "sorting_colour";
        }
    }

    public List<ILens<ISelectableElement>> GetSortedElements(IEnumerable<ILens<ISelectableElement>> elements, IUISlot forSlot)
    {
        return elements
            .OrderBy(o => !o.Data.ValidateSubCategory(forSlot))
            .ThenBy(
            o =>
            {
                DamageType type;
                (o.Data as ISwitchBladeWrapper).TryResolve<DamageType>(out type);
                return type;
            }).ToList();
    }
}
