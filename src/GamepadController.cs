/*
 * Routes gamepad input from a generated PlayerControls map. A Click press clears the lock flag and
 * invokes the control system's primary-click event, and the next LateUpdate locks the cursor
 * again. The map is built in Awake, before OnEnable enables it.
 */
using UnityEngine.InputSystem;
using UnityEngine;

using TMPro;
using TwoPm.TooltipDemo;

public class GamepadController : MonoBehaviour
{
    public ControlSystem Control;

    bool isLocked;
    public static GamepadController instance { get; private set; }

    PlayerControls playerInputs;

    void Awake()
    {
        instance = this;

        playerInputs = new PlayerControls();
        playerInputs.Gamepad.Click.started += _ => OnControllerClick();
        playerInputs.Gamepad.NavigationLeft.started += _ => OnNavigationButton("left");
        playerInputs.Gamepad.NavigationRight.started += _ => OnNavigationButton("right");
    }

    private void OnEnable()
    {
        playerInputs.Gamepad.Enable();
    }

    private void OnDisable()
    {
        playerInputs.Gamepad.Disable();
    }

    void OnControllerClick()
    {
        isLocked = false;
        Control.PrimaryMouseClicked.Invoke();
    }

    void OnNavigationButton(string direction)
    {
    }

    /// <summary>
    /// Runs after the click handler, so the cursor is locked once at startup and again after each
    /// click.
    /// </summary>
    void LateUpdate()
    {
        if(!isLocked)
        {
            Cursor.lockState = CursorLockMode.Locked;
            isLocked = true;
        }
    }
}
