/*
 * Keeps the virtual mouse on screen: after each frame's updates, it clamps the VirtualMouseInput
 * cursor to the screen rectangle.
 */
using UnityEngine;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.UI;

public class VirtualMouseUI : MonoBehaviour
{
    private VirtualMouseInput virtualMouseInput;

    private void Awake()
    {
        virtualMouseInput = GetComponent<VirtualMouseInput>();
    }

    private void LateUpdate()
    {
        Vector2 position = virtualMouseInput.virtualMouse.position.value;
        position.x = Mathf.Clamp(position.x, 0, Screen.width);
        position.y = Mathf.Clamp(position.y, 0, Screen.height);
        // Writing through InputState.Change updates the device itself, so the next frame starts
        // from the clamped point.
        InputState.Change(virtualMouseInput.virtualMouse.position, position);
    }
}
