/*
 * Forwards Unity EventSystem begin-drag and end-drag callbacks to the assigned BaseDispatcher
 * fields. Either call is skipped when its field is unassigned.
 */
using DALRARA.SwitchBlade;
using UnityEngine.EventSystems;

public class DragDispatcher : SwitchBladeInitializableBehaviour, IBeginDragHandler, IEndDragHandler
{
	#region IBeginDragHandler implementation

    /// <summary>
    /// Public, so Unity serializes it and it can be assigned in the Inspector.
    /// </summary>
    public BaseDispatcher OnDragBegin;

	public void OnBeginDrag (PointerEventData eventData)
	{
        if (OnDragBegin != null)
        {
            OnDragBegin.Dispatch();
        }
	}

	#endregion

	#region IEndDragHandler implementation

    public BaseDispatcher OnDragEnd;

	public void OnEndDrag (PointerEventData eventData)
	{
        if (OnDragEnd != null)
        {
            OnDragEnd.Dispatch();
        }
	}

	#endregion
}
