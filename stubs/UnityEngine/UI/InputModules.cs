// Stand-in for UnityEngine.EventSystems' input modules: each frame the touches fed through Input become pointer events, sent to what the scene's raycasters hit (no mouse buttons).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class BaseInputModule : UIBehaviour
    {
        public abstract void Process();
    }

    public class StandaloneInputModule : BaseInputModule
    {
        private class Press
        {
            public PointerEventData Data;
            public GameObject DragTarget;
            public GameObject ClickTarget;
            public bool Dragging;
        }

        private readonly Dictionary<int, Press> presses = new Dictionary<int, Press>();

        private void Update()
        {
            Process();
        }

        public override void Process()
        {
            List<int> seen = new List<int>();
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                seen.Add(touch.fingerId);
                Press press;
                if (!presses.TryGetValue(touch.fingerId, out press))
                {
                    press = new Press { Data = new PointerEventData(EventSystem.current) { pointerId = touch.fingerId, position = touch.position, pressPosition = touch.position } };
                    press.Data.pointerPressRaycast = press.Data.pointerCurrentRaycast = Raycast(press.Data);
                    press.DragTarget = Handler<IDragHandler>(press.Data.pointerPressRaycast.gameObject);
                    press.ClickTarget = Handler<IPointerClickHandler>(press.Data.pointerPressRaycast.gameObject);
                    presses[touch.fingerId] = press;
                    Send<IInitializePotentialDragHandler>(press.DragTarget, h => h.OnInitializePotentialDrag(press.Data));
                }
                Move(press, touch.position);
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    Release(touch.fingerId);
                }
            }
            foreach (int id in new List<int>(presses.Keys))
            {
                if (!seen.Contains(id))
                {
                    Release(id);
                }
            }
        }

        private void Move(Press press, Vector2 position)
        {
            press.Data.delta = position - press.Data.position;
            press.Data.position = position;
            press.Data.pointerCurrentRaycast = Raycast(press.Data);
            if (!press.Dragging && press.DragTarget != null && (position - press.Data.pressPosition).magnitude >= EventSystem.current.pixelDragThreshold)
            {
                press.Dragging = true;
                Send<IBeginDragHandler>(press.DragTarget, h => h.OnBeginDrag(press.Data));
            }
            if (press.Dragging && press.Data.delta != Vector2.zero)
            {
                Send<IDragHandler>(press.DragTarget, h => h.OnDrag(press.Data));
            }
        }

        private void Release(int id)
        {
            Press press = presses[id];
            presses.Remove(id);
            if (press.Dragging)
            {
                Send<IEndDragHandler>(press.DragTarget, h => h.OnEndDrag(press.Data));
            }
            else if (press.ClickTarget != null && press.ClickTarget == Handler<IPointerClickHandler>(press.Data.pointerCurrentRaycast.gameObject))
            {
                Send<IPointerClickHandler>(press.ClickTarget, h => h.OnPointerClick(press.Data));
            }
        }

        private static RaycastResult Raycast(PointerEventData data)
        {
            List<RaycastResult> results = new List<RaycastResult>();
            foreach (BaseRaycaster raycaster in FindObjectsOfType<BaseRaycaster>())
            {
                if (raycaster.isActiveAndEnabled)
                {
                    raycaster.Raycast(data, results);
                }
            }
            return results.Count > 0 ? results[0] : new RaycastResult();
        }

        private static GameObject Handler<T>(GameObject target) where T : class, IEventSystemHandler
        {
            for (Transform t = target == null ? null : target.transform; t != null; t = t.parent)
            {
                foreach (Component component in t.GetComponents<Component>())
                {
                    if (component is T && (!(component is Behaviour) || ((Behaviour)component).isActiveAndEnabled))
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        private static void Send<T>(GameObject target, System.Action<T> call) where T : class, IEventSystemHandler
        {
            if (target == null)
            {
                return;
            }
            foreach (Component component in target.GetComponents<Component>())
            {
                if (component is T)
                {
                    call((T)(object)component);
                }
            }
        }
    }
}
