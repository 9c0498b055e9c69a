/*
 * Counterpart of OnDragBeginDispatcher for the end of a drag: Initialize runs first, then each
 * injected responder is notified in list order.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using UnityEngine.EventSystems;

public class OnDragEndDispatcher : SwitchBladeInitializableBehaviour, IEndDragHandler
{

    [SwitchBladeInject]
    private List<IActionResponder> responders;

    #region IEndDragHandler implementation
    public void OnEndDrag(PointerEventData eventData)
    {
        Initialize();

        for (int i = 0; i < responders.Count; i++)
        {
            responders[i].DispatchEvent();
        }
    }
    #endregion
}
