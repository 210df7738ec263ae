using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Crushes a PestleTarget when the held pestle moves down past a speed threshold over one.
/// </summary>
public class Pestle : MonoBehaviour, IDragHandler, IPointerUpHandler, IBeginDragHandler, IPointerDownHandler
{
    public List<AudioSource> pestleSmashSounds = new List<AudioSource>();
    
    /// <summary>
    /// Seconds between crushes, so one fast stroke through a target does not count many times.
    /// </summary>
    private float crushCooldown = 0.1f; // Time before next crush can happen
    private float lastCrushTime = 0f;
    private float raycastDistance = 0.25f; // How far down to check for hits

    public Vector3 originalPos;
    private bool isReturningToOrgPos; // Stop dragging while returning

    public bool isBeingHeld;
    private Vector3 lastPosition;
    /// <summary>
    /// Screen pixels per frame at 60 fps; movement is scaled by frame time, so the needed hand
    /// speed stays the same at any frame rate.
    /// Example: at 60 fps, 50 pixels per frame is 3000 pixels per second.
    /// </summary>
    public float minDownwardSpeed = 50f; // Minimum speed to crush

    public bool isDraggable; // If true, the pestle can be dragged
    public Transform contactPoint;

    private Transform mortarTransform;
    private LayerMask targetLayer;

    private Vector3 lastFramePosition;
    private bool isMovingDownward = false;

    public Sprite strongPestleSprite;
    
    void Start()
    {
        // Store initial position
        originalPos = transform.position;
        isDraggable = false; // Ensure it starts as non-draggable
        mortarTransform = GameObject.Find("Mortar")?.transform; // Sets dragging target
        lastPosition = transform.position;
        lastFramePosition = transform.position;
        
        targetLayer = LayerMask.GetMask("PestleTarget");
    }

    void OnEnable()
    {
        if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100403))
        {
            GetComponent<Image>().sprite = strongPestleSprite;
        }
    }

    void Update()
    {
        // Detect item being held
        if (isDraggable && isBeingHeld && !isReturningToOrgPos)
        {
            Vector3 pestleScreenPos = Camera.main.WorldToScreenPoint(transform.position);
            // Screen y grows upward, so previous minus current is positive when moving down.
            float movementY = Camera.main.WorldToScreenPoint(lastFramePosition).y - pestleScreenPos.y;

            isMovingDownward = movementY / Time.deltaTime > minDownwardSpeed * 60f; // Pestle is moving downward if movement surpasses threshold
            
            lastFramePosition = transform.position;

            if (isMovingDownward)
            {
                CheckForTargetsBelow();
            }
        }
    }

    void CheckForTargetsBelow()
    {
        if (Time.time <= (lastCrushTime + crushCooldown))
        {
            return;
        }
        
        RaycastHit2D[] hits = Physics2D.RaycastAll(contactPoint.position, Vector2.down, raycastDistance, targetLayer);
        
        foreach (var hit in hits)
        {
            if (hit.collider != null && hit.collider.CompareTag("PestleTarget"))
            {
                HandlePestleCrush(hit.collider);
                // Only one target is crushed per cooldown window even if the ray hits several.
                break; // Stop checking after first hit
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (isDraggable)
        {
            isBeingHeld = true;
            GameManager.Instance.hasItemInHand = true;
            lastPosition = transform.position;
            lastFramePosition = transform.position;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isDraggable) // Only moves if it's draggable
        {
            Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
            screenPos.x += eventData.delta.x;
            screenPos.y += eventData.delta.y;
            transform.position = Camera.main.ScreenToWorldPoint(screenPos);

            // Re-parented on every drag event so it draws above the mortar; it is never set back
            // on release, only moved to originalPos.
            transform.SetParent(mortarTransform);
            transform.SetAsLastSibling(); // Brings the object to the top
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Releases even when the pestle is not draggable, and the move back blocks crushing until it
    /// finishes.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        isBeingHeld = false;
        GameManager.Instance.hasItemInHand = false;
        isReturningToOrgPos = true;
        LeanTween.move(gameObject, originalPos, 0.25f).setOnComplete(() => isReturningToOrgPos = false);
    }
    
    void HandlePestleCrush(Collider2D other)
    {
        lastCrushTime = Time.time;
        
        other.GetComponent<PestleTarget>().DismissPestleTarget();
        if (pestleSmashSounds.Count > 0)
        {
            GameAudioManager.instance.Play(pestleSmashSounds[Random.Range(0, pestleSmashSounds.Count)]);
        }
        // Both lookups may be null; a missing Mortar just skips the completion check.
        mortarTransform?.GetComponent<Mortar>()?.CheckIfCrushingIsDone();
    }

    void OnDrawGizmos()
    {
        if (contactPoint != null)
        {
            Gizmos.color = isMovingDownward ? Color.green : Color.red;
            Gizmos.DrawLine(contactPoint.position, contactPoint.position + Vector3.down * raycastDistance);
        }
    }
}
