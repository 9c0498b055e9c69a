/*
 * Orders elements by a double resolved from each element's data, smallest first, with ties kept in
 * input order; unlike its sibling sortings it ignores forSlot, so sub-category matches are not
 * grouped first.
 */
using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;

public class SelectionSortingByTimer : ISelectionSortingMetric
{
    public string LocalizedId
    {
        get
        {
            return "sorting_timer";
        }
    }

    public List<ILens<ISelectableElement>> GetSortedElements(IEnumerable<ILens<ISelectableElement>> elements, IUISlot forSlot)
    {
        return elements.OrderBy(
            o =>
            {
                double duration = 0;
                (o.Data as ISwitchBladeWrapper).TryResolve<double>(out duration);
                return duration;
            }).ToList();
    }
}
