/*
 * Resets the attached ScrollRect to its top each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollToTop : MonoBehaviour
{
    void OnEnable()
    {
        ScrollTop(GetComponent<ScrollRect>());
    }

    public void ScrollTop(ScrollRect scrollRect)
    {
        // In normalized coordinates, y of 1 is the top edge.
        scrollRect.normalizedPosition = new Vector2(0f, 1f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
