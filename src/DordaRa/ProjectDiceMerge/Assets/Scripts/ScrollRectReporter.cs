/*
 * Reports when a drag on this object begins and ends, both through two dispatchers and through an
 * observable flag that starts false. Other code can react to the events or read and watch whether
 * a drag is in progress.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollRectReporter : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
	[SerializeField] BaseDispatcher onDragBegin;
	[SerializeField] BaseDispatcher onDragEnd;
	ObservableStruct<bool> currentlyDragging = new ObservableStruct<bool>(false);
	public ObservableStruct<bool> CurrentlyDragging { get { return currentlyDragging; } }

	public void OnBeginDrag(PointerEventData eventData)
	{
		// The dispatcher fires before the flag changes, so its listeners still read the old value.
		onDragBegin.Dispatch();
		currentlyDragging.UpdateValue(true);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		onDragEnd.Dispatch();
		currentlyDragging.UpdateValue(false);
	}
}
