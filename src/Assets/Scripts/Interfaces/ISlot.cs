/// <summary>
/// A numbered slot holding an item ID, with an editability flag and a change event.
/// </summary>
public interface ISlot
{
    int SlotIndex { get; }
    string SlottedItem { get;  }
    bool IsEditable { get; }

    event SlotChanged SlotChanged;
}
