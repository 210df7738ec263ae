// Stand-in for Unity's Input System package: actions with bindings ("<Keyboard>/escape", "<Gamepad>/buttonSouth")
// grouped in maps; an enabled action fires started and performed when the host presses a bound key or pad
// button (StandIn.HostInput) and canceled when it is released. Also InputState.Change and the virtual mouse,
// which the pad's left stick (HostInput.LeftStick) moves with its cursor.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public class InputAction
    {
        static readonly List<InputAction> enabledActions = new List<InputAction>();
        static bool hooked;

        readonly List<KeyCode> keys = new List<KeyCode>();
        readonly List<string> paths = new List<string>();
        bool pressed;

        public InputAction(string name = null, InputActionType type = InputActionType.Button, string binding = null, string interactions = null, string processors = null, string expectedControlType = null)
        {
            this.name = name;
            this.type = type;
            if (binding != null)
                AddBinding(binding);
            if (!hooked)
            {
                hooked = true;
                HostInput.KeyPressed += key => Dispatch(key, true);
                HostInput.KeyReleased += key => Dispatch(key, false);
                Engine.ResetHooks += () => enabledActions.Clear();
            }
        }

        public string name { get; }
        public InputActionType type { get; }
        public InputActionMap actionMap { get; internal set; }
        public bool enabled { get; private set; }
        public InputActionPhase phase { get; private set; } = InputActionPhase.Disabled;
        public IReadOnlyList<string> bindings => paths;
        public bool triggered { get; private set; }

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public InputAction AddBinding(string path)
        {
            paths.Add(path);
            KeyCode key = ToKey(path);
            if (key != KeyCode.None)
                keys.Add(key);
            return this;
        }

        /// <summary>The key or pad button a binding path names, as far as the stand-in's devices go.</summary>
        static KeyCode ToKey(string path)
        {
            string control = path.Substring(path.LastIndexOf('/') + 1).ToLowerInvariant();
            if (path.StartsWith("<Gamepad>", StringComparison.OrdinalIgnoreCase))
                return control switch
                {
                    "buttonsouth" => KeyCode.JoystickButton0,
                    "buttoneast" => KeyCode.JoystickButton1,
                    "buttonwest" => KeyCode.JoystickButton2,
                    "buttonnorth" => KeyCode.JoystickButton3,
                    "leftshoulder" => KeyCode.JoystickButton4,
                    "rightshoulder" => KeyCode.JoystickButton5,
                    "select" => KeyCode.JoystickButton6,
                    "start" => KeyCode.JoystickButton7,
                    "lefttrigger" => KeyCode.JoystickButton8,
                    "righttrigger" => KeyCode.JoystickButton9,
                    "left" => KeyCode.JoystickButton10,
                    "right" => KeyCode.JoystickButton11,
                    "up" => KeyCode.JoystickButton12,
                    "down" => KeyCode.JoystickButton13,
                    _ => KeyCode.None
                };
            if (path.StartsWith("<Mouse>", StringComparison.OrdinalIgnoreCase))
                return control == "leftbutton" ? KeyCode.Mouse0 : control == "rightbutton" ? KeyCode.Mouse1 : KeyCode.None;
            switch (control)
            {
                case "enter": return KeyCode.Return;
                case "numpadenter": return KeyCode.KeypadEnter;
                case "leftctrl": return KeyCode.LeftControl;
                case "rightctrl": return KeyCode.RightControl;
                case "leftarrow": return KeyCode.LeftArrow;
                case "rightarrow": return KeyCode.RightArrow;
                case "uparrow": return KeyCode.UpArrow;
                case "downarrow": return KeyCode.DownArrow;
            }
            if (control.Length == 1 && char.IsDigit(control[0]))
                return KeyCode.Alpha0 + (control[0] - '0');
            return Enum.TryParse(control, true, out KeyCode k) ? k : KeyCode.None;
        }

        public void Enable()
        {
            if (enabled)
                return;
            enabled = true;
            phase = InputActionPhase.Waiting;
            enabledActions.Add(this);
        }

        public void Disable()
        {
            enabled = false;
            pressed = false;
            phase = InputActionPhase.Disabled;
            enabledActions.Remove(this);
        }

        /// <summary>
        /// Only float is read here, as 1 while a bound key is held and 0 otherwise. Any other type
        /// gives default in this stub, where Unity reads the bound control's value.
        /// </summary>
        public T ReadValue<T>() where T : struct => typeof(T) == typeof(float) ? (T)(object)(pressed ? 1f : 0f) : default;

        public bool IsPressed() => pressed;

        public bool WasPressedThisFrame() => triggered;

        static void Dispatch(KeyCode key, bool down)
        {
            foreach (InputAction action in enabledActions.ToArray())
                if (action.enabled && action.keys.Contains(key))
                    action.Fire(down);
        }

        void Fire(bool down)
        {
            var context = new CallbackContext(this);
            if (down && !pressed)
            {
                pressed = true;
                // In this stub, triggered stays true from press until release, so
                // WasPressedThisFrame holds for the whole press; in Unity both are true only in
                // the update in which the action performed.
                triggered = true;
                phase = InputActionPhase.Started;
                started?.Invoke(context);
                phase = InputActionPhase.Performed;
                performed?.Invoke(context);
            }
            else if (!down && pressed)
            {
                pressed = false;
                triggered = false;
                phase = InputActionPhase.Canceled;
                canceled?.Invoke(context);
                phase = InputActionPhase.Waiting;
            }
        }

        public readonly struct CallbackContext
        {
            public CallbackContext(InputAction action) => this.action = action;
            public InputAction action { get; }
            public InputActionPhase phase => action.phase;
            public bool started => phase == InputActionPhase.Started;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;
            public T ReadValue<T>() where T : struct => action.ReadValue<T>();
            public bool ReadValueAsButton() => action.IsPressed();
        }
    }

    public class InputActionMap
    {
        readonly List<InputAction> actions = new List<InputAction>();

        public InputActionMap(string name = null) => this.name = name;

        public string name { get; }
        public IReadOnlyList<InputAction> Actions => actions;
        public bool enabled => actions.Count > 0 && actions.All(a => a.enabled);

        public InputAction AddAction(string name, InputActionType type = InputActionType.Button, string binding = null)
        {
            var action = new InputAction(name, type, binding) { actionMap = this };
            actions.Add(action);
            return action;
        }

        /// <summary>
        /// This stub matches the name exactly, while Unity's FindAction ignores case and also
        /// accepts an action's ID.
        /// </summary>
        public InputAction FindAction(string actionNameOrId) => actions.FirstOrDefault(a => a.name == actionNameOrId);

        public void Enable()
        {
            foreach (InputAction a in actions)
                a.Enable();
        }

        public void Disable()
        {
            foreach (InputAction a in actions)
                a.Disable();
        }
    }

    public abstract class InputDevice
    {
        public string displayName { get; protected set; }
    }

    public class Mouse : InputDevice
    {
        public Vector2Control position { get; } = new Vector2Control();
        public ButtonControl leftButton { get; } = new ButtonControl();
        public static Mouse current { get; set; } = new Mouse();
    }

    public class Gamepad : InputDevice
    {
        /// <summary>
        /// Each read builds a new Gamepad here, so two reads never give the same object; Unity
        /// returns its one current device.
        /// </summary>
        public static Gamepad current => UnityEngine.Input.GetJoystickNames().Length > 0 ? new Gamepad { displayName = UnityEngine.Input.GetJoystickNames()[0] } : null;
        public static IReadOnlyList<Gamepad> all => UnityEngine.Input.GetJoystickNames().Select(n => new Gamepad { displayName = n }).ToList();
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public abstract class InputControl<T> where T : struct
    {
        public T value { get; internal set; }
        public T ReadValue() => value;
    }

    public class Vector2Control : InputControl<Vector2> { }

    public class ButtonControl : InputControl<float>
    {
        public bool isPressed => value > 0.5f;
        /// <summary>
        /// Here this is true for as long as the button is held, unlike Unity, where it is true only
        /// in the frame the button went down.
        /// </summary>
        public bool wasPressedThisFrame => isPressed;
    }
}

namespace UnityEngine.InputSystem.LowLevel
{
    public static class InputState
    {
        public static void Change<T>(InputControl<T> control, T value) where T : struct => control.value = value;
    }
}

namespace UnityEngine.InputSystem.UI
{
    /// <summary>
    /// The pad-driven software cursor: a mouse device whose position the game reads and clamps. While enabled, the
    /// pad's left stick moves it at cursorSpeed pixels a second of unscaled time, and cursorTransform with it.
    /// </summary>
    public class VirtualMouseInput : MonoBehaviour
    {
        public Mouse virtualMouse { get; } = new Mouse();
        public RectTransform cursorTransform;
        public float cursorSpeed = 400f;

        /// <summary>Input.mousePosition when the stick last moved the cursor.</summary>
        Vector3? mouseAtStick;

        /// <summary>Whether the stick moved the cursor since the mouse last moved.</summary>
        internal bool movedLast => isActiveAndEnabled && mouseAtStick == Input.mousePosition;

        /// <summary>Counts the mouse where it is now as not moved since the stick (the pad's own click moves it).</summary>
        internal void KeepMovedLast() => mouseAtStick = Input.mousePosition;

        /// <summary>The cursor starts where its transform is drawn.</summary>
        void OnEnable()
        {
            if (cursorTransform != null && Camera.main != null)
                LowLevel.InputState.Change(virtualMouse.position, (Vector2)Camera.main.WorldToScreenPoint(cursorTransform.position));
        }

        void Update()
        {
            if (HostInput.LeftStick == Vector2.zero)
                return;
            // The position is not clamped to the screen here, unlike Unity's VirtualMouseInput,
            // which keeps the cursor within the screen.
            Vector2 position = virtualMouse.position.value + HostInput.LeftStick * (cursorSpeed * Time.unscaledDeltaTime);
            LowLevel.InputState.Change(virtualMouse.position, position);
            if (cursorTransform != null && Camera.main != null)
                cursorTransform.position = Camera.main.ScreenToWorldPoint(position);
            KeepMovedLast();
        }
    }

    /// <summary>
    /// This stub's module is empty and sends no UI events, unlike Unity's module, which turns input
    /// actions into pointer, navigation and submit events.
    /// </summary>
    public class InputSystemUIInputModule : UnityEngine.EventSystems.BaseInputModule { }
}
