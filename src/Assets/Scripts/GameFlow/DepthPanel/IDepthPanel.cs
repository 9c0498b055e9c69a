/*
 * An IPanel that can be toggled, cancelled and queried for full activation, with an event for
 * selection list changes.
 */
using UnityEngine;

public interface IDepthPanel : IPanel
{
    event System.Action OnSelectionListModification;

    void SetActive(bool setTo);
    void Cancel();

    bool IsFullyActive();
}
