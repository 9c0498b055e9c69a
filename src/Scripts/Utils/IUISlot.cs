/*
 * A UI slot holding a lens to a selectable element, linked to its previous and next slots, raising
 * SlotChanged and supporting cleanup.
 */
using DALRARA.SwitchBlade.Util.Lenses;

public interface IUISlot
{
    ILens<ISelectableElement> Element { get; }

    void SetElement(ILens<ISelectableElement> value);
    
    void ConfigureSiblings(IUISlot previousSlot, IUISlot nextSlot);

    IUISlot NextSlot { get; }

    IUISlot PreviousSlot { get; }

    event SlotChanged SlotChanged;

    void Cleanup();
}
