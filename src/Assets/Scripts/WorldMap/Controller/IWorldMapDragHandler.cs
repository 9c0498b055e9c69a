/*
 * Accepts a Unity EventSystems pointer event that describes a GUI touch on the world map.
 */
using UnityEngine.EventSystems;

public interface IWorldMapDragHandler {

	void HandleGUITouch (PointerEventData eventData);
}
