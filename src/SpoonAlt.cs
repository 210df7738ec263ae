/*
 * Keeps a draggable object on a circle around circleCenter, placed in the pointer's direction from
 * the center, and tilts it by that direction. While dragging, it adds up the angle swept around
 * the center and calls PushRight on the CauldronIndicator object for each full lap in either
 * direction. OnBeginDrag sets the starting angle for that sum. OnEndDrag and
 * ReturnToOriginalPosition restore the position saved in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SpoonAlt: MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public Transform circleCenter;                                                                    // The center of the virtual circle around which the object will move.
    public float radius = 2.0f;                                                                             // The radius of the circle within which the object will move.
    public float moveSpeed = 5.0f;                                                                          // Speed at which the object moves when following drag direction.
    public float maxTilt = 30.0f; 

    private Camera cam;
    private bool isDragging;
    public bool isDraggable;
    private float totalRotation;
    private float lastAngle;
    private Vector3 originalPosition;
    void Start()
    {
        cam = Camera.main;
        originalPosition = transform.position;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!isDraggable)
        {
            return;
        }

        isDragging = true;
        Vector2 startDir = ((Vector2)transform.position - (Vector2)circleCenter.position).normalized;
        // Sets the previous angle here so the first OnDrag delta counts only movement made during
        // this drag.
        lastAngle = Mathf.Atan2(startDir.y, startDir.x);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isDragging && !isDraggable)
        {
            return;
        }

        // ScreenToWorldPoint needs a depth; the center's screen depth puts the pointer point in
        // the circle's plane.
        float zDistance = cam.WorldToScreenPoint(circleCenter.position).z;
        Vector3 mouseScreenPos = new Vector3(eventData.position.x, eventData.position.y, zDistance);
        Vector2 mouseWorldDir = (cam.ScreenToWorldPoint(mouseScreenPos) - circleCenter.position).normalized;

        Vector2 newPos = (Vector2)circleCenter.position + mouseWorldDir * radius;
        Vector3 targetPosition = new Vector3(newPos.x, newPos.y, originalPosition.z);
        // Eases toward the target instead of snapping: at deltaTime 0.016 and moveSpeed 5, each
        // call closes 8% of the remaining gap.
        transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * moveSpeed);

        //Handle spoon rotations
        //Calculate the angle spoon is rotating around
        Vector2 toSpoonDir = ((Vector2)transform.position - (Vector2)circleCenter.position).normalized;
        float curAngle = Mathf.Atan2(toSpoonDir.y, toSpoonDir.x);

        //Calculate how much the spoon rotated around the circle between frames 
        float deltaAngle = Mathf.DeltaAngle(Mathf.Rad2Deg * lastAngle, Mathf.Rad2Deg * curAngle);
        totalRotation += deltaAngle;
        lastAngle = curAngle;

        // Abs counts laps in either direction, and the reset to zero drops any overshoot past 360.
        if (Mathf.Abs(totalRotation) >= 360)
        {
            if(GameObject.Find("CauldronIndicator") != null)
            {
                GameObject.Find("CauldronIndicator").GetComponent<CauldronMinigameIndicator>().PushRight();
            }

            totalRotation = 0;
        }

        float angleFromUp = Mathf.Atan2(mouseWorldDir.y, mouseWorldDir.x) * Mathf.Rad2Deg;
        if (angleFromUp < 0) angleFromUp += 360;

        // A pointer at 270° (down) gives Lerp(0, 30, 0.5) = 15, at 90° (up) it gives -15, and at
        // 180° it gives 0.
        float targetTilt = 0;
        if (angleFromUp >= 180)
            targetTilt = Mathf.Lerp(0, maxTilt, (angleFromUp - 180) / 180);
        else
            targetTilt = -Mathf.Lerp(0, maxTilt, (180 - angleFromUp) / 180);

        Quaternion targetRotation = Quaternion.Euler(0, 0, targetTilt);
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * 5);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDragging = false;
        transform.position = new Vector3(transform.position.x, transform.position.y, originalPosition.z);
    }

    public void ReturnToOriginalPosition()
    {
        // totalRotation is not cleared here, so a partial lap carries into the next drag.
        LeanTween.move(gameObject, this.originalPosition, 0.25f);
        LeanTween.rotate(gameObject, Vector3.zero, 0.25f);
    }
}
