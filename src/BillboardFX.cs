using UnityEngine;

public class BillboardFX : MonoBehaviour
{
    private Camera mainCamera;
    private Quaternion originalRotation;
    // Start is called before the first frame update
    void Start()
    {
        originalRotation = transform.rotation;
        mainCamera = Camera.main;
    }
    /// <summary>
    /// LateUpdate runs after Update, so camera moves made there are already applied. The object
    /// keeps the rotation it had at Start, relative to the camera.
    /// </summary>
    private void LateUpdate()
    {
        transform.rotation = mainCamera.transform.rotation * originalRotation;
    }
}
