/*
 * Deactivates itself on enable unless the game runs as a demo.
 */
using UnityEngine;

public class LockedInDemoPanel : MonoBehaviour
{
    private void OnEnable()
    {
        if (!DemoManager.instance.IsDemo())
        {
            gameObject.SetActive(false);
        }
    }
}
