/*
 * Exposes the current UI slot and an event raised on slot updates.
 */
using System;

public interface IUISlotProvider {

	event Action<IUISlot> OnSlotUpdate;
    
    IUISlot CurrentSlot { get; }
}
