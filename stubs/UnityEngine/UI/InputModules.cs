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
            public GameObject ClickTarget;
            public bool Dragging;
        }

        private readonly Dictionary<int, Finger> fingers = new Dictionary<int, Finger>();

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
                Finger finger;
                if (!fingers.TryGetValue(touch.fingerId, out finger))
                {
                    finger = new Finger { Data = new PointerEventData(EventSystem.current) { pointerId = touch.fingerId, position = touch.position, pressPosition = touch.position } };
                    finger.Data.pointerPressRaycast = finger.Data.pointerCurrentRaycast = Raycast(finger.Data);
                    finger.DragTarget = Handler<IDragHandler>(finger.Data.pointerPressRaycast.gameObject);
                    finger.ClickTarget = Handler<IPointerClickHandler>(finger.Data.pointerPressRaycast.gameObject);
                    fingers[touch.fingerId] = finger;
                    Send<IPointerDownHandler>(Handler<IPointerDownHandler>(finger.Data.pointerPressRaycast.gameObject), h => h.OnPointerDown(finger.Data));
                    Send<IInitializePotentialDragHandler>(finger.DragTarget, h => h.OnInitializePotentialDrag(finger.Data));
                }
                Move(finger, touch.position);
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    Release(touch.fingerId);
                }
            }
            foreach (int id in new List<int>(fingers.Keys))
            {
                if (!seen.Contains(id))
                {
                    Release(id);
                }
            }
        }

        private void Move(Finger finger, Vector2 position)
        {
            finger.Data.delta = position - finger.Data.position;
            finger.Data.position = position;
            finger.Data.pointerCurrentRaycast = Raycast(finger.Data);
            if (!finger.Dragging && finger.DragTarget != null && (position - finger.Data.pressPosition).magnitude >= EventSystem.current.pixelDragThreshold)
            {
                finger.Dragging = true;
                Send<IBeginDragHandler>(finger.DragTarget, h => h.OnBeginDrag(finger.Data));
            }
            if (finger.Dragging && finger.Data.delta != Vector2.zero)
            {
                Send<IDragHandler>(finger.DragTarget, h => h.OnDrag(finger.Data));
            }
        }

        private void Release(int id)
        {
            Finger finger = fingers[id];
            fingers.Remove(id);
            Send<IPointerUpHandler>(Handler<IPointerUpHandler>(finger.Data.pointerPressRaycast.gameObject), h => h.OnPointerUp(finger.Data));
            if (finger.Dragging)
            {
                Send<IEndDragHandler>(finger.DragTarget, h => h.OnEndDrag(finger.Data));
            }
            else if (finger.ClickTarget != null && finger.ClickTarget == Handler<IPointerClickHandler>(finger.Data.pointerCurrentRaycast.gameObject))
            {
                Send<IPointerClickHandler>(finger.ClickTarget, h => h.OnPointerClick(finger.Data));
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
