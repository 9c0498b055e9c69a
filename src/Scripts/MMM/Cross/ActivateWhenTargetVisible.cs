/*
 * Shows the listed GameObjects while the target selector has at least one valid target and hides
 * them otherwise. The check runs on enable and on every change to the valid targets.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivateWhenTargetVisible : MonoBehaviour
{
    public TargetSelector targetSelector;

    public List<GameObject> ToActivate;

    void OnEnable()
    {
        // Refreshes before subscribing, so the objects match the current targets even if the
        // targets never change while enabled.
        UpdateActiveness();

        targetSelector.CurrentValidTargets.OnValueChanged += UpdateActiveness;
    }

    void OnDisable()
    {
        targetSelector.CurrentValidTargets.OnValueChanged -= UpdateActiveness;
    }

    private void UpdateActiveness()
    {
        var show = targetSelector.CurrentValidTargets.Current.Count > 0;

        foreach (var showObject in ToActivate)
        {
            if (showObject.activeSelf != show)
            {
                showObject.SetActive(show);
            }
        }
    }
}
