/*
 * Each time a drag begins on this object, calls Initialize and then notifies every injected
 * responder in list order.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using UnityEngine.EventSystems;

public class OnDragBeginDispatcher : SwitchBladeInitializableBehaviour, IBeginDragHandler
{
    [SwitchBladeInject]
    private List<IActionResponder> responders;

    #region IBeginDragHandler implementation

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Runs before responders is read on every drag begin.
        Initialize();

        for (int i = 0; i < responders.Count; i++)
        {
            responders[i].DispatchEvent();
        }
    }

    #endregion
}
