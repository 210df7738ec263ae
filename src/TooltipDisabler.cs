using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// While this object is active, every tooltip outside its own hierarchy is turned off, so only its
/// own tooltips react.
/// </summary>
public class TooltipDisabler : MonoBehaviour
{
    private void OnEnable()
    {
        // Both toggles run after a 1 s delay, so a quick enable/disable pair can end in either
        // state; OnDestroy restores immediately.
        Invoke("DisableTooltips", 1f);
    }

    private void OnDisable()
    {
        Invoke("EnableTooltips", 1f);
    }

    private void OnDestroy()
    {
        EnableTooltips();
    }

    public void DisableTooltips()
    {
        ReactToPointer[] allTooltips = FindObjectsOfType<ReactToPointer>();

        foreach (ReactToPointer tooltip in allTooltips)
        {
            // Check if the tooltip belongs to this parent or its children
            if (!tooltip.transform.IsChildOf(transform))
            {
                tooltip.enabled = false;
            }
        }
    }

    public void EnableTooltips()
    {
        ReactToPointer[] allTooltips = FindObjectsOfType<ReactToPointer>();

        foreach (ReactToPointer tooltip in allTooltips)
        {
            // Check if the tooltip belongs to this parent or its children
            if (!tooltip.transform.IsChildOf(transform))
            {
                tooltip.enabled = true;
            }
        }
    }
}
