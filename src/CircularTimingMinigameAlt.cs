/*
 * Holding the pointer on this object sets the ring indicator's isBeingHeld flag and loops the
 * cauldron's "Animation". Releasing clears the flag and returns the cauldron to "Default". Start
 * gives the mid and large zone colliders a second path copied from the next smaller zone's
 * outline.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CircularTimingMinigameAlt : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public GameObject ringIndicator;
    public List<Color> zoneColors = new List<Color>();
    public List<GameObject> zones = new List<GameObject>();
    public GameObject largeZone;
    public GameObject midZone;
    public GameObject smallZone;

    public void OnPointerDown(PointerEventData eventData)
    {
        ringIndicator.GetComponent<RingIndicatorAlt>().isBeingHeld = true;
        GameObject.Find("Cauldron").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "Animation", true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        ringIndicator.GetComponent<RingIndicatorAlt>().isBeingHeld = false;
        GameObject.Find("Cauldron").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "Default", true);
    }

    void Start()
    {
        Vector2[] path1 = smallZone.GetComponent<PolygonCollider2D>().GetPath(0);
        Vector2[] path2 = midZone.GetComponent<PolygonCollider2D>().GetPath(0);
        Vector2[] path3 = largeZone.GetComponent<PolygonCollider2D>().GetPath(0);

        // All paths are read before any are changed, so path2 is the mid zone's own outline. The
        // large zone receives that outline, and the mid zone receives the small zone's outline.
        midZone.GetComponent<PolygonCollider2D>().pathCount = 2;
        largeZone.GetComponent<PolygonCollider2D>().pathCount = 2;

        midZone.GetComponent<PolygonCollider2D>().SetPath(1, path1);
        largeZone.GetComponent<PolygonCollider2D>().SetPath(1, path2);
    }
}
