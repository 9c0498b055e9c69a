using UnityEngine.EventSystems;

namespace Battlehub.UIControls
{
    /// <summary>
    /// Item event handler
    /// </summary>
    /// <param name="sender">Item container</param>
    /// <param name="eventData">Pointer event data</param>
    public delegate void ItemEventHandler(ItemContainer sender, PointerEventData eventData);
}
