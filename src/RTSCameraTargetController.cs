using UnityEngine;

/// <summary>
/// Scene singleton for the camera target: keeps the camera sensitivity and the free-form camera flag, and
/// hides or shows the game's UI canvas (HideUI key held).
/// </summary>
public class RTSCameraTargetController : MonoBehaviour
{
    public static RTSCameraTargetController Instance;

    public CanvasGroup uiCanvas;
    public float cameraSensitivity = 0.5f;
    public bool FreeformCamera;

    private void Awake()
    {
        Instance = this;
    }

    public void ChangeCameraSensitivity(float sensitivity)
    {
        cameraSensitivity = sensitivity;
    }

    /// <summary>
    /// Fades the canvas out rather than deactivating it, so the canvas's own input handlers keep
    /// running and the release can show it again.
    /// </summary>
    public void HideUI()
    {
        uiCanvas.alpha = 0f;
        uiCanvas.blocksRaycasts = false;
    }

    public void ShowUI()
    {
        uiCanvas.alpha = 1f;
        uiCanvas.blocksRaycasts = true;
    }
}
