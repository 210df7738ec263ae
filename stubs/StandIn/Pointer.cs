// The host's mouse: delivers hover, press, click and drag to the IPointer*/IDrag* handlers of an object in
// the order Unity's EventSystem uses, and keeps Input.mousePosition and the left button in step.
using UnityEngine;
using UnityEngine.EventSystems;

namespace StandIn
{
    public static class Pointer
    {
        /// <summary>The object under the pointer, as the last Enter left it.</summary>
        public static GameObject Hovered { get; private set; }

        static PointerEventData Data(GameObject target, Vector2 position) => new PointerEventData(EventSystem.current)
        {
            position = position,
            pressPosition = position,
            pointerCurrentRaycast = new RaycastResult { gameObject = target, screenPosition = position },
            pointerPressRaycast = new RaycastResult { gameObject = target, screenPosition = position },
            pointerEnter = target,
            eligibleForClick = true
        };

        static Vector2 ScreenPoint(Vector3 world) => Camera.main != null ? (Vector2)Camera.main.WorldToScreenPoint(world) : (Vector2)world;

        static Vector2 PositionOf(GameObject go) => ScreenPoint(go.transform.position);

        static void Move(Vector2 position) => Input.mousePosition = position;

        /// <summary>Pointer enters target: every object from it to the root that handles the enter gets it.</summary>
        public static void Enter(GameObject target)
        {
            if (Hovered == target)
                return;
            Exit();
            Hovered = target;
            Move(PositionOf(target));
            PointerEventData data = Data(target, PositionOf(target));
            for (Transform t = target.transform; t != null; t = t.parent)
                ExecuteEvents.Execute<IPointerEnterHandler>(t.gameObject, data, (h, d) => h.OnPointerEnter((PointerEventData)d));
        }

        public static void Exit()
        {
            GameObject previous = Hovered;
            Hovered = null;
            if (previous == null)
                return;
            PointerEventData data = Data(null, PositionOf(previous));
            for (Transform t = previous.transform; t != null; t = t.parent)
                ExecuteEvents.Execute<IPointerExitHandler>(t.gameObject, data, (h, d) => h.OnPointerExit((PointerEventData)d));
        }

        /// <summary>Left button down over target; returns the object that took the press.</summary>
        public static GameObject Down(GameObject target)
        {
            Vector2 position = PositionOf(target);
            Move(position);
            if (Input.held.Add(KeyCode.Mouse0))
                Input.down.Add(KeyCode.Mouse0);
            PointerEventData data = Data(target, position);
            GameObject press = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown((PointerEventData)d));
            return press ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
        }

        /// <summary>Left button up over target, delivered to the object that took the press.</summary>
        public static void Up(GameObject target, GameObject press = null)
        {
            if (Input.held.Remove(KeyCode.Mouse0))
                Input.up.Add(KeyCode.Mouse0);
            press ??= ExecuteEvents.GetEventHandler<IPointerUpHandler>(target) ?? target;
            PointerEventData data = Data(target, PositionOf(target));
            data.pointerPress = press;
            ExecuteEvents.Execute<IPointerUpHandler>(press, data, (h, d) => h.OnPointerUp((PointerEventData)d));
        }

        /// <summary>A full click on target: down, up, then the click to the first object up the hierarchy that handles it.</summary>
        public static void Click(GameObject target)
        {
            GameObject press = Down(target);
            Up(target, press);
            PointerEventData data = Data(target, PositionOf(target));
            data.pointerPress = press;
            ExecuteEvents.ExecuteHierarchy<IPointerClickHandler>(target, data, (h, d) => h.OnPointerClick((PointerEventData)d));
        }

        /// <summary>
        /// Presses target, drags it to the world point "to" in steps (one frame each, so triggers fire on the way),
        /// holds it there for hold seconds, then releases: down, begin drag, drag..., up, drop on dropTarget, end drag.
        /// </summary>
        public static void Drag(GameObject target, Vector2 to, int steps = 5, GameObject dropTarget = null, float dt = 1f / 30f, float hold = 0f)
        {
            Vector2 from = PositionOf(target);
            GameObject press = Down(target);
            PointerEventData data = Data(target, from);
            data.pointerPress = press;
            GameObject dragger = ExecuteEvents.GetEventHandler<IDragHandler>(target) ?? ExecuteEvents.GetEventHandler<IBeginDragHandler>(target);
            data.pointerDrag = dragger;
            ExecuteEvents.Execute<IInitializePotentialDragHandler>(dragger, data, (h, d) => h.OnInitializePotentialDrag((PointerEventData)d));
            data.dragging = true;
            data.eligibleForClick = false;
            ExecuteEvents.Execute<IBeginDragHandler>(dragger, data, (h, d) => h.OnBeginDrag((PointerEventData)d));
            // A begin-drag handler may hand the drag and the press on to another object, as the EventSystem honours.
            dragger = data.pointerDrag;
            press = data.pointerPress;
            Vector2 previous = from;
            Vector2 screenTo = ScreenPoint(to);
            for (int i = 1; i <= steps; i++)
            {
                Vector2 p = Vector2.Lerp(from, screenTo, (float)i / steps);
                data.delta = p - previous;
                data.position = p;
                previous = p;
                Move(p);
                ExecuteEvents.Execute<IDragHandler>(dragger, data, (h, d) => h.OnDrag((PointerEventData)d));
                Engine.Step(dt);
            }
            if (hold > 0f)
                Engine.Run(hold, dt);
            data.delta = Vector2.zero;
            if (Input.held.Remove(KeyCode.Mouse0))
                Input.up.Add(KeyCode.Mouse0);
            if (press != null)
                ExecuteEvents.Execute<IPointerUpHandler>(press, data, (h, d) => h.OnPointerUp((PointerEventData)d));
            if (dropTarget != null)
                ExecuteEvents.ExecuteHierarchy<IDropHandler>(dropTarget, data, (h, d) => h.OnDrop((PointerEventData)d));
            ExecuteEvents.Execute<IEndDragHandler>(dragger, data, (h, d) => h.OnEndDrag((PointerEventData)d));
            data.dragging = false;
        }

        /// <summary>A mouse click on a collider's object (OnMouseDown).</summary>
        public static void MouseDown(GameObject target)
        {
            foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
                if (mb.isActiveAndEnabled)
                    Messages.Call(mb, "OnMouseDown");
        }

        public static void Scroll(GameObject target, Vector2 delta)
        {
            PointerEventData data = Data(target, PositionOf(target));
            data.scrollDelta = delta;
            ExecuteEvents.ExecuteHierarchy<IScrollHandler>(target, data, (h, d) => h.OnScroll((PointerEventData)d));
        }

        internal static void Reset() => Hovered = null;
    }
}
