/*
 * Lets the player drag a watering can over farm patches to water planted seeds, then flies it back
 * to where it started. Start records the resting position and sibling index, and OnBeginDrag tilts
 * the can and starts the watering animation and loop sound. OnDrag moves it by the pointer delta
 * under Sanctuary, and OnPointerUp tweens it home and restores its order. OnTriggerEnter2D does
 * the watering, updating the patch's FarmingPatch state, tooltip and sprite. Under two ritual ids
 * it may also spawn the crop at once or clear the patch.
 */
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WateringCan : MonoBehaviour, IDragHandler, IBeginDragHandler, IPointerUpHandler, IPointerDownHandler
{
    [SerializeField] private Vector3 originalPos;

    private bool isReturningToOrgPos;

    private int orgSiblingIndex;

    [SerializeField] private ParticleSystem wateringParticle;

    void Start()
    {
        originalPos = transform.position;
        orgSiblingIndex = transform.GetSiblingIndex();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (GameObject.Find("Arrow(Clone)") != null)
        {
            GameObject.Find("Arrow(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
        }

        if (!GameManager.Instance.isBuildModeOn)
        {
            // Cancelling first stops a running return tween from pulling the can away mid-drag,
            // and clearing the flag lets it water again.
            LeanTween.cancel(gameObject);
            isReturningToOrgPos = false;
            LeanTween.rotateZ(gameObject, -10, 0.25f);
            transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "watering", true);
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("WateringLoop").GetComponent<AudioSource>());
        }  
    }

    public void OnDrag(PointerEventData eventData)
    {    
        if (!GameManager.Instance.isBuildModeOn)
        {
            // Works in screen space so the pixel delta can be added; the depth from
            // WorldToScreenPoint is kept, so ScreenToWorldPoint returns a point at the same
            // distance from the camera.
            Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
            screenPos.x += eventData.delta.x;
            screenPos.y += eventData.delta.y;

            transform.position = Camera.main.ScreenToWorldPoint(screenPos);
            // Moving to the last sibling under Sanctuary draws the can above the other children;
            // OnPointerUp restores the sibling index but not the parent.
            transform.SetParent(GameObject.Find("Sanctuary").transform);
            transform.SetAsLastSibling();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Runs even in build mode and without a drag, always sending the can home; idle animation and
    /// sibling order come back only when the move finishes.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        Destroy(GameObject.Find("WateringLoop(Clone)"));
        isReturningToOrgPos = true;
        LeanTween.rotateZ(gameObject, 0, 0.25f);
        LeanTween.move(gameObject, originalPos, 0.25f).setOnComplete(() =>
        {
            transform.SetSiblingIndex(orgSiblingIndex);
            transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "idle", false);
            isReturningToOrgPos = false;
        });
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The flag keeps patches crossed on the way home from being watered.
        if (other.CompareTag("FarmingPatch") && !isReturningToOrgPos)
        {
            // Only a planted, unwatered patch with no children qualifies; a patch holding a
            // spawned ingredient has a child and is skipped.
            if (other.GetComponent<FarmingPatch>().plantedSeedId != 0 && !other.GetComponent<FarmingPatch>().isWatered && other.transform.childCount == 0)
            {
                other.GetComponent<FarmingPatch>().isWatered = true;
                GameManager.Instance.numOfPlantsWatered++;

                if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled && GameManager.Instance.numOfPlantsWatered == 1)
                {
                    TutorialManager.Instance.ShowTutorial(9019);
                }

                // Reads the ingredient's name by reflection from the field "Name" plus the suffix
                // for the current language index, so each language needs a matching field on the
                // ingredient type.
                string seedName = other.GetComponent<FarmingPatch>().plantedSeedId == 0 ? "None" : (string)GameManager.Instance.ingredients.GetIngredientById(other.GetComponent<FarmingPatch>().plantedSeedId)
                       .GetType().GetField($"Name" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(GameManager.Instance.ingredients.GetIngredientById(other.GetComponent<FarmingPatch>().plantedSeedId));
                // Fills "$" in each localized line, turns "/z" into a comma and full-width
                // punctuation into ASCII, and joins the planted line, days-left line and coloured
                // watered line with <br>.
                other.GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = other.GetComponent<FarmingPatch>().localizedTextPlantedX.Replace("$", seedName).Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "<br>" + other.GetComponent<FarmingPatch>().localizedTextDaysLeftToBloom.Replace("$", other.GetComponent<FarmingPatch>().daysLeftToBloom.ToString()).Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "<br><color=#0E87CC>" + other.GetComponent<FarmingPatch>().localizedTextWatered + "</color>";
                other.GetComponent<Image>().sprite = other.GetComponent<FarmingPatch>().farmingPatchWatered;

                if (GameManager.Instance.activeRitualId == 6205)
                {
                    // Integer Random.Range excludes the upper bound, so this is a 1 in 10 chance
                    // to spawn the crop at once; numOfPlantsWatered has already been counted
                    // either way.
                    if (Random.Range(0, 10) == 0)
                    {
                        GameObject ingredientInstance = Instantiate(GameManager.Instance.ingredientPrefab, other.transform);
                        ingredientInstance.GetComponent<CanvasGroup>().alpha = 0;
                        LeanTween.alphaCanvas(ingredientInstance.GetComponent<CanvasGroup>(), 1f, 0.25f);
                        ingredientInstance.GetComponent<IngredientInfo>().ingredient = GameManager.Instance.ingredients.GetIngredientById(other.GetComponent<FarmingPatch>().plantedSeedId);

                        other.GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = string.Empty;
                        other.GetComponent<Image>().color = Color.black;
                        other.GetComponent<FarmingPatch>().daysLeftToBloom = 0;
                        other.GetComponent<FarmingPatch>().isWatered = false;
                    }
                }

                if (GameManager.Instance.activeRitualId == 6202)
                {
                    // Range(0, 2) yields 0 or 1, an even split between emptying the patch and
                    // spawning its crop at once as above.
                    if (Random.Range(0, 2) == 0)
                    {
                        other.GetComponent<Image>().color = Color.white;
                        other.GetComponent<FarmingPatch>().daysLeftToBloom = 0;
                        other.GetComponent<FarmingPatch>().isWatered = false;
                        other.GetComponent<FarmingPatch>().plantedSeedId = 0;
                        other.GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = "Planted: None";
                    }
                    else
                    {
                        GameObject ingredientInstance = Instantiate(GameManager.Instance.ingredientPrefab, other.transform);
                        ingredientInstance.GetComponent<CanvasGroup>().alpha = 0;
                        LeanTween.alphaCanvas(ingredientInstance.GetComponent<CanvasGroup>(), 1f, 0.25f);
                        ingredientInstance.GetComponent<IngredientInfo>().ingredient = GameManager.Instance.ingredients.GetIngredientById(other.GetComponent<FarmingPatch>().plantedSeedId);

                        other.GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = string.Empty;
                        other.GetComponent<Image>().color = Color.black;
                        other.GetComponent<FarmingPatch>().daysLeftToBloom = 0;
                        other.GetComponent<FarmingPatch>().isWatered = false;
                    }
                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        
    }
}
