/*
 * An initializable behaviour that adds a Reinitialize call.
 */
using UnityEngine;
using UnityEngine.UI;

public interface IReinitializableBehaviour : IInitializableBehaviour
{
    void Reinitialize();
}
