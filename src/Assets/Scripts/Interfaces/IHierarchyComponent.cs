/*
 * A component notified through HierarchyChanged with a HierarchyComponentEvent.
 */
using UnityEngine;

public interface IHierarchyComponent
{
    void HierarchyChanged(HierarchyComponentEvent evt);
}
