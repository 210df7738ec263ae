/*
 * Stores each reported screen resolution change as the windowed width and height in the saved
 * preferences.
 */
using UnityEngine;

public class ResolutionChangeHandler : MonoBehaviour
{
    private void OnEnable()
    {
        ScreenResolutionChangeListener.ResolutionChanged += OnResolutionChanged;
    }

    /// <summary>
    /// Unsubscribing here stops the static event from calling a disabled or destroyed handler.
    /// </summary>
    private void OnDisable()
    {
        ScreenResolutionChangeListener.ResolutionChanged -= OnResolutionChanged;
    }

    private void OnResolutionChanged(int width, int height)
    {
        Debug.Log($"Resolution changed to: {width}x{height}");
        Save.instance.PlayerPrefs.SetInt("windowedWidth", width);
        Save.instance.PlayerPrefs.SetInt("windowedHeight", height);
    }
}
