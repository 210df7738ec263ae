/*
 * ScrollRect that can flip the scroll-wheel delta per axis before normal handling: with
 * reverseVertical set, a delta of (0, 1) becomes (0, -1).
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ReverseScrollRect : ScrollRect
{
    public bool reverseHorizontal;
    public bool reverseVertical;
    public override void OnScroll(PointerEventData data) {
        Vector2 temp = data.scrollDelta;
        if(reverseHorizontal)
            temp.x = -temp.x;
        if(reverseVertical)
            temp.y = -temp.y;
        // Writes the flipped delta back into the event data, which base.OnScroll then reads.
        data.scrollDelta = temp;
        base.OnScroll(data);
    }
}
