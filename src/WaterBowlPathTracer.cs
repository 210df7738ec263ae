/*
 * Lets the player trace a rune by dragging a UI marker along a chain of points. On reaching the
 * end, it turns the water bowl into infernal or holy water and brings in the cleaning props.
 * OnEnable collects the path from the RuneShape's children and puts the marker at the first point.
 * Each accepted drag moves the marker, and CheckIfOffPath measures it against the nearest path
 * point. Straying too far stops the trace sound, lowers the star rating and fades the marker out
 * and back in. Touching a PathEnd trigger stops the sound and runs the success animation chain,
 * and both outcomes switch canDrag off.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class WaterBowlPathTracer : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    [Header("Canvas & Path Settings")]
    public RectTransform canvasRect;
    public Camera uiCamera;

    /// <summary>
    /// Filled in OnEnable from the localPosition of each RuneShape child whose name starts with
    /// "Instance", in hierarchy order, so index 0 is where the trace starts; it is appended to on
    /// every enable and never cleared.
    /// </summary>
    public List<Vector2> pathPoints; // Local points in Canvas space

    [Header("Drag Object")]
    public RectTransform tracerUI; // UI element to drag
    /// <summary>
    /// Largest allowed distance from the tracer to its nearest path point; the test is strict, so a
    /// distance of exactly maxDistance still counts as on the path.
    /// </summary>
    public float maxDistance = 50f;

    [Header("Debug")]
    public bool isOffPath = false;
    public Color successColor;
    public Color failColor;

    public bool canDrag;

    public Sprite infernalVariant, holyVariant;

    /// <summary>
    /// Runs again whenever the fail animation re-activates this object, which appends the same
    /// points again; duplicates do not change the nearest-point distance, and position and canDrag
    /// are reset as on the first enable.
    /// </summary>
    void OnEnable()
    {
        canvasRect = GameObject.Find("GameCanvas").GetComponent<RectTransform>();
        uiCamera = Camera.main;

        foreach (Transform child in GameObject.FindGameObjectWithTag("RuneShape").transform)
        {
            if (child.name.StartsWith("Instance"))
            {
                pathPoints.Add(child.localPosition);
            }
        }

        // With no "Instance" children, pathPoints is empty and indexing element 0 throws here.
        transform.localPosition = new Vector3(pathPoints[0].x, pathPoints[0].y, 0);

        canDrag = true;
    }

    /// <summary>
    /// Starts the loop sound for the selected recipe's Type ("Apply" or "Cleanse"; any other type
    /// plays nothing) and snaps the tracer to the pointer even when canDrag is false. The loop is
    /// later stopped by destroying an object named after the source plus "(Clone)", so those names
    /// must stay in step.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Apply")
        {
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("CurseTraceLoop").GetComponent<AudioSource>());
        }

        if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Cleanse")
        {
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("CharmTraceLoop").GetComponent<AudioSource>());
        }

        UpdateTracerPosition(eventData);
    }


    /// <summary>
    /// Moves only while canDrag holds and the mouse is inside the tracer's rect, so a pointer that
    /// outruns the marker stops steering it until it is back over it.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (canDrag)
        {
            if (IsMouseOnTracer())
            {
                UpdateTracerPosition(eventData);
                CheckIfOffPath();
            }
        }      
    }

    /// <summary>
    /// Stops the loop sound but resets neither the tracer nor canDrag; the next OnBeginDrag moves
    /// the tracer straight to the new pointer position.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Apply")
        {
            Destroy(GameObject.Find("CurseTraceLoop(Clone)"));
        }

        if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Cleanse")
        {
            Destroy(GameObject.Find("CharmTraceLoop(Clone)"));
        }


        Debug.Log("Drag ended.");
    }

    /// <summary>
    /// If the screen point cannot be mapped into canvasRect's local space, the tracer keeps its
    /// previous position.
    /// </summary>
    void UpdateTracerPosition(PointerEventData eventData)
    {
        Vector2 localPoint;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, eventData.position, uiCamera, out localPoint))
        {
            tracerUI.anchoredPosition = localPoint;
        }
    }

    /// <summary>
    /// Measures distance to the nearest path point, not to the lines between points, so points must
    /// sit close enough that the gaps stay within maxDistance. Example: with maxDistance 50 and
    /// points (0,0) and (120,0), a tracer at (60,0) is 60 from each and fails.
    /// </summary>
    void CheckIfOffPath()
    {
        Vector2 tracerPos = tracerUI.anchoredPosition;
        float closestDistance = float.MaxValue;

        foreach (var point in pathPoints)
        {
            float dist = Vector2.Distance(tracerPos, point);
            if (dist < closestDistance)
            {
                closestDistance = dist;
            }
        }

        // If too far from the path, snap back
        isOffPath = closestDistance > maxDistance;

        if (isOffPath)
        {
            if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Apply")
            {
                Destroy(GameObject.Find("CurseTraceLoop(Clone)"));
            }

            if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Cleanse")
            {
                Destroy(GameObject.Find("CharmTraceLoop(Clone)"));
            }

            // Because OnDrag only calls this while canDrag is true, switching it off here counts
            // one failure per attempt.
            canDrag = false;
            GameObject runeShape = GameObject.FindGameObjectWithTag("RuneShape");
            Image image = runeShape.GetComponent<Image>();

            if (image != null)
            {
                LeanTween.value(runeShape, (Color c) => {
                    image.color = c;
                }, image.color, failColor, 0.5f);
            }

            Debug.Log("TRACING FAILED!");

            // Needs a StarRating(Clone) object in the scene; it receives -0.5 for this failure.
            GameObject.Find("StarRating(Clone)").GetComponent<StarRating>().UpdateStarRating(-0.5f);

            // Fades the tracer out, deactivates it, hides its first child and moves it to the
            // first point, then fades it back in and re-activates it, which runs OnEnable again;
            // the rune tint then returns from failColor to white.
            LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
            {
                gameObject.SetActive(false);
                transform.position = pathPoints[0];
                transform.GetChild(0).gameObject.SetActive(false);
                LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() =>
                {
                    gameObject.SetActive(true);
                    transform.GetChild(0).gameObject.SetActive(true);

                    GameObject runeShape = GameObject.FindGameObjectWithTag("RuneShape");
                    Image image = runeShape.GetComponent<Image>();

                    if (image != null)
                    {
                        LeanTween.value(runeShape, (Color c) => {
                            image.color = c;
                        }, image.color, Color.white, 0.5f);
                    }
                });
            });
        }    
    }

    /// <summary>
    /// Success comes from a 2D trigger contact with a collider tagged PathEnd, not from the
    /// distance check.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("PathEnd"))
        {
            Debug.Log("SUCCESS!");

            if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Apply")
            {
                Destroy(GameObject.Find("CurseTraceLoop(Clone)"));
            }

            if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Cleanse")
            {
                Destroy(GameObject.Find("CharmTraceLoop(Clone)"));
            }

            canDrag = false;

            if (GameObject.Find("ClickDetectorPanel") != null)
            {
                GameObject.Find("ClickDetectorPanel").SetActive(false);
            }

            GameObject runeShape = GameObject.FindGameObjectWithTag("RuneShape");
            Image image = runeShape.GetComponent<Image>();
            if (image != null)
            {
                LeanTween.value(runeShape, (Color c) => 
                {
                    image.color = c;
                }, image.color, successColor, 0.5f);
            }

            LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
            {
                gameObject.SetActive(false);
            });

            // The minigame's state picks the bowl's new look. The fades are chained so the sprite
            // swap happens while the bowl is fully transparent. The matching symbol is then
            // removed, the bowl moves to WaterBowlTarget and the sponge, platform and customer
            // item fade in. Any other state leaves the bowl as it is.
            if (GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().state == "Infernal Water")
            {
                LeanTween.alphaCanvas(GameObject.Find("WaterBowl").GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() => {
                    GameObject.Find("WaterBowl").GetComponent<Image>().sprite = infernalVariant;
                    LeanTween.alphaCanvas(GameObject.Find("WaterBowl").GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() =>
                    {
                        LeanTween.alphaCanvas(GameObject.Find("InfernalWaterSymbol(Clone)").GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() => {
                            Destroy(GameObject.Find("InfernalWaterSymbol(Clone)"));
                            LeanTween.move(GameObject.Find("WaterBowl"), GameObject.Find("WaterBowlTarget").transform.position, 0.5f);

                            GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().sponge.SetActive(true);
                            GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().platform.SetActive(true);
                            GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().customerItem.SetActive(true);

                            LeanTween.alphaCanvas(GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().sponge.GetComponent<CanvasGroup>(), 1, 0.5f);
                            LeanTween.alphaCanvas(GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().platform.GetComponent<CanvasGroup>(), 1, 0.5f);
                            LeanTween.alphaCanvas(GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().customerItem.GetComponent<CanvasGroup>(), 1, 0.5f);
                        });
                    });
                });
            }

            if (GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().state == "Holy Water")
            {
                LeanTween.alphaCanvas(GameObject.Find("WaterBowl").GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() => {
                    GameObject.Find("WaterBowl").GetComponent<Image>().sprite = holyVariant;
                    LeanTween.alphaCanvas(GameObject.Find("WaterBowl").GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() =>
                    {
                        LeanTween.alphaCanvas(GameObject.Find("HolyWaterSymbol(Clone)").GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() => {
                            Destroy(GameObject.Find("HolyWaterSymbol(Clone)"));
                            LeanTween.move(GameObject.Find("WaterBowl"), GameObject.Find("WaterBowlTarget").transform.position, 0.5f);

                            GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().sponge.SetActive(true);
                            GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().platform.SetActive(true);
                            GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().customerItem.SetActive(true);

                            LeanTween.alphaCanvas(GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().sponge.GetComponent<CanvasGroup>(), 1, 0.5f);
                            LeanTween.alphaCanvas(GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().platform.GetComponent<CanvasGroup>(), 1, 0.5f);
                            LeanTween.alphaCanvas(GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().customerItem.GetComponent<CanvasGroup>(), 1, 0.5f);
                        });
                    });
                });
            }
        }
    }

    /// <summary>
    /// Reads Input.mousePosition instead of the event position, maps it into the tracer's own local
    /// space and tests it against the tracer's rect; returns false when the mapping fails.
    /// </summary>
    public bool IsMouseOnTracer()
    {
        Vector2 mousePos = Input.mousePosition;
        Vector2 localPoint;

        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(tracerUI, mousePos, uiCamera, out localPoint))
        {
            return tracerUI.rect.Contains(localPoint);
        }

        return false;
    }
}
