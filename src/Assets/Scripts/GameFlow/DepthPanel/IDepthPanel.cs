using UnityEngine;

public interface IDepthPanel 
{
    event System.Action OnSelectionListModification;

    void SetActive(bool setTo);
    void Cancel();

    bool IsFullyActive();
}
