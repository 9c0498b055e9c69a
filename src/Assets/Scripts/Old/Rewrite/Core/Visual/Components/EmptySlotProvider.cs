/*
 * Exposes an inspector-assigned empty-slot profile through IEmptySlotProvider.
 */
using UnityEngine;

public class EmptySlotProvider:MonoBehaviour, IEmptySlotProvider {
    [SerializeField]
    private EmptySlotProfile profile;

    public EmptySlotProfile EmptySlotProfile {
        get {
            return profile;
        }
    }
}
