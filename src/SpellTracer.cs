/*
 * Runs a tracing check in which the player drags this object along a path, and the trace fails as
 * soon as the pointer strays farther than distanceThreshold from the nearest point on that path.
 * On enable it collects the path's waypoints and moves to the path's start. A 2D trigger hit on
 * the last waypoint counts as success. Either outcome stops dragging, tints the path image and
 * fades this object out before deactivating it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SpellTracer : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{

	[SerializeField]
	private PathCreation.PathCreator path;
	public float distanceThreshold;
	public bool canDrag;
	public List<GameObject> waypoints;
	public Color successColor;
	public Color failColor;

	void Awake() 
	{
	}

    void OnEnable()
    {
		PopulateWaypointsList();
	}

	public void PopulateWaypointsList() 
	{
		waypoints.Clear();
		// The path's second child holds the waypoints in order, so the last one collected is the
		// goal that OnTriggerEnter2D looks for.
		for (int i = 0; i < path.transform.GetChild(1).childCount; i++) 
		{
			waypoints.Add(path.transform.GetChild(1).GetChild(i).gameObject);
		}
		transform.position = path.path.GetPoint(0);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (canDrag)
		{
			transform.position = eventData.position; // current position of input (touch or mouse pos)
			// Projects the pointer onto the path by taking the nearest distance along it and then
			// the point at that distance; the pointer's screen position is used unconverted.
			Vector3 nextTarget = path.path.GetPointAtDistance(path.path.GetClosestDistanceAlongPath(transform.position));
			
			if (Vector3.Distance(eventData.position, nextTarget) > distanceThreshold)
			{
				canDrag = false;
				LeanTween.color(path.transform.GetChild(0).GetComponent<Image>().rectTransform, failColor, 0.5f);
				Debug.Log("TRACING FAILED!");
				LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() => {
					gameObject.SetActive(false);
				});
			}			
		} 
    }

    public void OnPointerDown(PointerEventData eventData)
    {
		canDrag = true;
		transform.position = eventData.position; // current position of input (touch or mouse pos)
		Vector2 nextTarget = path.path.GetPointAtDistance(path.path.GetClosestDistanceAlongPath(transform.position));
    }

    public void OnPointerUp(PointerEventData eventData)
    {
		Debug.Log("ON POINTER UP");
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // An empty waypoint list makes the index -1, and the lookup throws.
        if (other.gameObject == waypoints[waypoints.Count - 1])
		{
			Debug.Log("SUCCESS!");
			canDrag = false;
			LeanTween.color(path.transform.GetChild(0).GetComponent<Image>().rectTransform, successColor, 0.5f);
			LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() => {
				gameObject.SetActive(false);
			});
		}
    }
}
