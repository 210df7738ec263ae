/*
 * Builds the game's input actions in code as three InputActionMaps (UI, Player, Gamepad). Each map
 * is wrapped in a class that exposes its actions and enables or disables the whole map at once.
 * Each wrapper adds its actions and bindings in its constructor, before any Enable, because the
 * Input System does not allow adding actions to an enabled map.
 */
using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions in three maps, as the Input System generates them from the project's
/// action asset. Each map is enabled and disabled as a whole by the component that uses it.
/// </summary>
public class PlayerControls
{
    /// <summary>
    /// Each PlayerControls gets its own three maps, so two instances do not share enabled state.
    /// </summary>
    public UIActions UI { get; } = new UIActions();
    public PlayerActions Player { get; } = new PlayerActions();
    public GamepadActions Gamepad { get; } = new GamepadActions();

    public class UIActions
    {
        private readonly InputActionMap map = new InputActionMap("UI");

        public InputAction Submit { get; }
        public InputAction Cancel { get; }
        public InputAction Test { get; }
        public InputAction Start { get; }
        public InputAction TabLeft { get; }
        public InputAction TabRight { get; }
        public InputAction SpeedUp { get; }
        public InputAction SpeedDown { get; }
        public InputAction SpeedZero { get; }
        public InputAction HideUI { get; }

        public UIActions()
        {
            // Submit, Test and Start have one binding each: Submit and Test are keyboard only, and
            // Start is gamepad only. The other actions answer to both a key and a gamepad control.
            Submit = map.AddAction("Submit", binding: "<Keyboard>/enter");
            Cancel = map.AddAction("Cancel", binding: "<Keyboard>/escape").AddBinding("<Gamepad>/buttonEast");
            Test = map.AddAction("Test", binding: "<Keyboard>/f1");
            Start = map.AddAction("Start", binding: "<Gamepad>/start");
            TabLeft = map.AddAction("TabLeft", binding: "<Gamepad>/leftShoulder").AddBinding("<Keyboard>/q");
            TabRight = map.AddAction("TabRight", binding: "<Gamepad>/rightShoulder").AddBinding("<Keyboard>/e");
            SpeedUp = map.AddAction("SpeedUp", binding: "<Keyboard>/period").AddBinding("<Gamepad>/rightTrigger");
            SpeedDown = map.AddAction("SpeedDown", binding: "<Keyboard>/comma").AddBinding("<Gamepad>/leftTrigger");
            SpeedZero = map.AddAction("SpeedZero", binding: "<Keyboard>/slash").AddBinding("<Gamepad>/buttonNorth");
            HideUI = map.AddAction("HideUI", binding: "<Keyboard>/h").AddBinding("<Gamepad>/select");
        }

        /// <summary>
        /// Enabling the map enables every action in it, and the actions report input only while
        /// their map is enabled.
        /// </summary>
        public void Enable() => map.Enable();
        public void Disable() => map.Disable();
    }

    public class PlayerActions
    {
        private readonly InputActionMap map = new InputActionMap("Player");

        public void Enable() => map.Enable();
        public void Disable() => map.Disable();
    }

    public class GamepadActions
    {
        private readonly InputActionMap map = new InputActionMap("Gamepad");

        public InputAction Click { get; }
        public InputAction NavigationLeft { get; }
        public InputAction NavigationRight { get; }

        public GamepadActions()
        {
            // Moving between items uses only the d-pad's left and right; the sticks have no
            // binding here.
            Click = map.AddAction("Click", binding: "<Gamepad>/buttonSouth");
            NavigationLeft = map.AddAction("NavigationLeft", binding: "<Gamepad>/dpad/left");
            NavigationRight = map.AddAction("NavigationRight", binding: "<Gamepad>/dpad/right");
        }

        public void Enable() => map.Enable();
        public void Disable() => map.Disable();
    }
}
