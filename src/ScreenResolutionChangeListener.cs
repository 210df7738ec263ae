/*
 * Checks the screen size every frame and raises the static ResolutionChanged event with the new
 * width and height when either one changes. The sizes it compares against start as the size at
 * Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScreenResolutionChangeListener : MonoBehaviour
{
    public delegate void OnResolutionChange(int width, int height);
    public static event OnResolutionChange ResolutionChanged;

    private int currentWidth;
    private int currentHeight;
    // Start is called before the first frame update
    void Start()
    {
        currentWidth = Screen.width;
        currentHeight = Screen.height;
    }

    // Update is called once per frame
    void Update()
    {
        if(Screen.width != currentWidth || Screen.height != currentHeight)
        {
            currentWidth = Screen.width;
            currentHeight = Screen.height;
            ResolutionChanged?.Invoke(currentWidth, currentHeight);
        }
    }
}
