/*
 * Works like the basic tracer, with three differences. The path is looked up by the "Spell" tag
 * each time the object is enabled. Dragging moves the tracer by the pointer's delta instead of
 * snapping it to the pointer. A failed trace resets the tracer to the path start and fades it back
 * in instead of leaving it hidden. Success still fades the tracer out for good once it touches the
 * last waypoint.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SpellTracerAlt : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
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
		// The path is found again on every enable, so the object tagged "Spell" must exist and
		// carry a PathCreator at that moment.
		path = GameObject.FindWithTag("Spell").GetComponent<PathCreation.PathCreator>();
		PopulateWaypointsList();
    }

	public void PopulateWaypointsList() 
	{
		waypoints.Clear();
		for (int i = 0; i < path.transform.GetChild(1).childCount; i++) 
		{
			waypoints.Add(path.transform.GetChild(1).GetChild(i).gameObject);
		}
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (canDrag)
		{
			// Converts the tracer's world position to screen space, adds the pointer's pixel
			// delta, and converts back, so the distance test below is done in world units.
			Vector3 screenPoint = Camera.main.WorldToScreenPoint(transform.position);
			screenPoint.x += eventData.delta.x;
			screenPoint.y += eventData.delta.y;
			transform.position = Camera.main.ScreenToWorldPoint(screenPoint);
			Vector2 nextTarget = path.path.GetPointAtDistance(path.path.GetClosestDistanceAlongPath(transform.position));
			
			if (Vector2.Distance(transform.position, nextTarget) > distanceThreshold)
			{
				canDrag = false;
				LeanTween.color(path.transform.GetChild(0).GetComponent<Image>().rectTransform, failColor, 0.5f);
				Debug.Log("TRACING FAILED!");
				LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() => {
					gameObject.SetActive(false);
					// After fading out, the tracer returns to the path start and fades back in to
					// 1 before it is re-enabled; canDrag stays false until the next pointer down.
					transform.position = path.path.GetPoint(0);
					LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() => {
						gameObject.SetActive(true);	
					});
				});
			}			
		} 
    }

    public void OnPointerDown(PointerEventData eventData)
    {
		canDrag = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
		Debug.Log("ON POINTER UP");
    }

    void OnTriggerEnter2D(Collider2D other)
    {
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
