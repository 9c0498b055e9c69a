/*
 * A pooled panel configured from a selectable element and later returned to its pool.
 */
using UnityEngine;

public interface IFocusInfoPanel
{
    void ConfigurePanel(ISelectableElement withElement);
    void ReturnToPool();
}
