// Stand-in for UnityEngine.EventSystems' input modules: each frame the touches fed through Input become pointer events, sent to what the scene's raycasters hit (no mouse buttons); with no layout to hit, a press on a UI control names the control.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class BaseInputModule : UIBehaviour
    {
        public abstract void Process();
    }

    public class StandaloneInputModule : BaseInputModule
    {
        private class Finger
        {
            public PointerEventData Data;
            public GameObject DragTarget;
            public GameObject PressTarget;
            public GameObject ClickTarget;
            public bool Dragging;
        }

        private readonly Dictionary<int, Finger> presses = new Dictionary<int, Finger>();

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
                Finger press;
                if (!presses.TryGetValue(touch.fingerId, out press))
                {
                    press = new Finger { Data = new PointerEventData(EventSystem.current) { pointerId = touch.fingerId, position = touch.position, pressPosition = touch.position } };
                    press.Data.pointerPressRaycast = press.Data.pointerCurrentRaycast = Raycast(press.Data);
                    press.DragTarget = Handler<IDragHandler>(press.Data.pointerPressRaycast.gameObject);
                    press.PressTarget = Handler<IPointerDownHandler>(press.Data.pointerPressRaycast.gameObject);
                    press.ClickTarget = Handler<IPointerClickHandler>(press.Data.pointerPressRaycast.gameObject);
                    presses[touch.fingerId] = press;
                    Send<IPointerDownHandler>(press.PressTarget, h => h.OnPointerDown(press.Data));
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

        private void Move(Finger press, Vector2 position)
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
            Finger press = presses[id];
            presses.Remove(id);
            Send<IPointerUpHandler>(Handler<IPointerUpHandler>(press.Data.pointerPressRaycast.gameObject), h => h.OnPointerUp(press.Data));
            if (press.Dragging)
            {
                Send<IEndDragHandler>(press.DragTarget, h => h.OnEndDrag(press.Data));
            }
            else if (press.ClickTarget != null && press.ClickTarget == Handler<IPointerClickHandler>(press.Data.pointerCurrentRaycast.gameObject))
            {
                Send<IPointerClickHandler>(press.ClickTarget, h => h.OnPointerClick(press.Data));
            }
        }

        // A finger put down on the control and lifted over it: pointer down, up and click, as a touch on it would send them.
        // A control that is inactive, or under a CanvasGroup that lets raycasts through, is not hit; a Selectable refuses a press while it is not interactable.
        public static bool Press(GameObject control)
        {
            if (control == null || !control.activeInHierarchy || !Raycastable(control.transform))
            {
                return false;
            }
            PointerEventData data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
            data.pointerPressRaycast = data.pointerCurrentRaycast = new RaycastResult { gameObject = control };
            GameObject clickTarget = Handler<IPointerClickHandler>(control);
            Send<IPointerDownHandler>(Handler<IPointerDownHandler>(control), h => h.OnPointerDown(data));
            Send<IPointerUpHandler>(Handler<IPointerUpHandler>(control), h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(clickTarget, h => h.OnPointerClick(data));
            return true;
        }

        private static bool Raycastable(Transform control)
        {
            for (Transform t = control; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.blocksRaycasts)
                    {
                        return false;
                    }
                }
            }
            return true;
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
