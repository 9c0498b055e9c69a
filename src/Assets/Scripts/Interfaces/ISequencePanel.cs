/*
 * A panel in a sequence with activation, completion and cleanup states; SetActive can optionally
 * skip the intro.
 */
using UnityEngine;

public interface ISequencePanel
{
    event System.Action OnClean;

    bool IsFullyActive();
    bool IsComplete();
    bool IsFinishedAndOffscreen();

    void SetActive(bool setTo, bool skipIn=false);
    void SetFinal();
}
