using UnityEngine;

/// <summary>
/// Side drawer (Inventory, Orders) that slides its panel between a closed and an open local x; isOpen stays
/// true while it is open.
/// </summary>
public class PanelDrawer : MonoBehaviour
{
    public bool isOpen;
    public float openX;
    public float closedX;
    public float slideDuration = 0.25f;

    public void Open()
    {
        isOpen = true;
        Slide(openX);
    }

    public void Close()
    {
        isOpen = false;
        Slide(closedX);
    }

    private void Slide(float x)
    {
        // A new slide replaces one still running, so a quick open-close ends closed.
        LeanTween.cancel(gameObject);
        LeanTween.moveLocalX(gameObject, x, slideDuration).setEase(LeanTweenType.easeOutQuad);
    }
}
