// Stand-in for the tooltip sample the game imports (namespace TwoPm.TooltipDemo), written from its callers:
// ReactToPointer shows its message as the tooltip while the pointer is over its object and it is enabled, and
// raises OnPointerSelected on a click; ControlSystem turns a pad's primary click into a click on what lies
// under the cursor: the virtual one when the pad's stick moved it last, else the mouse.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TwoPm.TooltipDemo
{
    public class ReactToPointer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        /// <summary>The tooltip on screen now, or null when none is shown.</summary>
        public static string ShownTooltip { get; private set; }

        static ReactToPointer shownBy;

        [SerializeField] string tooltipMessage = "";

        public string TooltipMessage
        {
            get => tooltipMessage;
            set
            {
                tooltipMessage = value;
                if (shownBy == this)
                    ShownTooltip = value;
            }
        }

        public event Action OnPointerSelected;

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!enabled)
                return;
            shownBy = this;
            ShownTooltip = tooltipMessage;
        }

        public void OnPointerExit(PointerEventData eventData) => Hide();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (enabled)
                OnPointerSelected?.Invoke();
        }

        void OnDisable() => Hide();

        void Hide()
        {
            if (shownBy != this)
                return;
            shownBy = null;
            ShownTooltip = null;
        }
    }

    public class ControlSystem : MonoBehaviour
    {
        /// <summary>The raycaster of the canvas the cursor clicks into.</summary>
        public GraphicRaycaster Raycaster;

        /// <summary>Raised by the pad's primary button; clicks whatever is under the cursor.</summary>
        public UnityEvent PrimaryMouseClicked = new UnityEvent();

        void Awake() => PrimaryMouseClicked.AddListener(ClickUnderCursor);

        void ClickUnderCursor()
        {
            if (Raycaster == null)
                return;
            var pad = FindObjectOfType<UnityEngine.InputSystem.UI.VirtualMouseInput>();
            bool padCursor = pad != null && pad.movedLast;
            var data = new PointerEventData(EventSystem.current) { position = padCursor ? pad.virtualMouse.position.value : (Vector2)Input.mousePosition };
            var hits = new List<RaycastResult>();
            Raycaster.Raycast(data, hits);
            if (hits.Count > 0)
                StandIn.Pointer.Click(hits[0].gameObject);
            if (padCursor)
                pad.KeepMovedLast();
        }
    }
}
