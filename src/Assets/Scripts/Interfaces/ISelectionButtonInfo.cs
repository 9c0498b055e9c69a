/*
 * Pooled button information configured from a selectable element.
 */
using UnityEngine;

public interface ISelectionButtonInfo
{
    void Configure(ISelectableElement withElement);
    void ReturnToPool();
}
