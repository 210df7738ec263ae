/*
 * Shows one witch's chat or order dialogue in the coven and closes it with a fade once a short
 * countdown has run out. Start reads CovenManager.selectedInteraction to pick which response group
 * to show, and Update drains the timer image until canClose becomes true. FadeAndDestroyObject
 * then fades the panel out. In the fade's completion callback it shows a familiarity indicator or
 * adds an accepted order, asks the interacted witch's WitchInfo to check unlocks, clears the
 * selected interaction and destroys the panel.
 */
using System.Collections.Generic;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WitchChatMessageInfo : MonoBehaviour
{
    public TMP_Text witchNameText;
    public TMP_Text witchMessageText;
    public List<SkeletonDataAsset> witchSkeletonDataAssets;
    public SkeletonGraphic witchSkeletonGraphic;
    /// <summary>
    /// Stays false until the countdown ends; until then FadeAndDestroyObject ignores calls.
    /// </summary>
    public bool canClose;

    public Image timerImage;
    public float skipDuration = 2f;
    /// <summary>
    /// Seconds counted so far, compared against skipDuration; with the default 2 the panel becomes
    /// closable two seconds after it appears.
    /// </summary>
    public float skipTimer;

    /// <summary>
    /// Its first child must carry the RecipeInfo of the offered order, because an accepted order
    /// copies its fields from there.
    /// </summary>
    public Transform orderSpawnPoint;

    public TMP_Text goodResponseText;
    public TMP_Text neutralResponseText;
    public TMP_Text badResponseText;

    /// <summary>
    /// Only "Good" and "Bad" (for Chat) and "Accept" (for Order) have an effect when the panel
    /// closes; any other value shows nothing.
    /// </summary>
    public string responseType;

    public GameObject chatResponses;
    public GameObject orderResponses;
    public GameObject skipperImage;

    /// <summary>
    /// Only the "Chat" and "Order" interactions show response choices and disable the skipper
    /// button; for any other interaction the button stays enabled.
    /// </summary>
    private void Start(){
        if(GameObject.Find("Coven").GetComponent<CovenManager>().selectedInteraction == "Chat"){
            chatResponses.SetActive(true);
            skipperImage.GetComponent<Button>().enabled = false;
        }
        else if(GameObject.Find("Coven").GetComponent<CovenManager>().selectedInteraction == "Order"){
            orderResponses.SetActive(true);
            skipperImage.GetComponent<Button>().enabled = false;
        }
    }

    private void Update()
    {
        // Once skipTimer reaches skipDuration the block stops running, so the timer and fill stay
        // frozen at their final values.
        if (skipTimer < skipDuration)
        {
            // Time.deltaTime is scaled, so this countdown stops while Time.timeScale is 0.
            skipTimer += Time.deltaTime;
            // The fill runs from 1 down to 0; with skipDuration 2, after 0.5 s it is 1 - 0.25 =
            // 0.75, and once skipTimer passes 2 the clamp gives exactly 0.
            timerImage.GetComponent<Image>().fillAmount = 1 - Mathf.Clamp01(skipTimer / skipDuration);

            CheckIfCanSkip();
        }
    }

    private void CheckIfCanSkip(){
        // The exact comparison works because Clamp01 yields exactly 1 at the end, making the fill
        // exactly 0 on the frame the timer runs out.
        if(timerImage.GetComponent<Image>().fillAmount == 0)
            canClose = true;
    }

    public void FadeAndDestroyObject(){
        if(canClose){
            // The fade ignores the time scale, so it finishes even while the game is paused;
            // everything below runs only after the fade completes.
            LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0f, 0.25f).setIgnoreTimeScale(true).setOnComplete(() => {
                // A gift shows a fixed "+ 3" green indicator on the interacted witch's slot; this
                // method only shows the number and changes no familiarity level.
                if(GameObject.Find("Coven").GetComponent<CovenManager>().selectedInteraction == "Gift"){
                    GameObject familiarityLevelChangeIndicatorInstance = Instantiate(GameManager.Instance.familiarityLevelChangeIndicatorInPlacePrefab, GameObject.Find("Coven").GetComponent<CovenManager>().interactedWitchSlot.transform);
                    
                    familiarityLevelChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                    
                    // The indicator is turned 180° about Y on the slot named WitchSpawnPoint2, the
                    // same slot for which WitchInfo swaps in the flipped icons.
                    if (GameObject.Find("Coven").GetComponent<CovenManager>().interactedWitchSlot.name == "WitchSpawnPoint2")
                    {
                        familiarityLevelChangeIndicatorInstance.transform.localRotation = Quaternion.Euler(0, 180, 0);
                    }

                    familiarityLevelChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "+ 3";
                    familiarityLevelChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color32(158, 255, 176, 255);
                    
                    LeanTween.moveLocalY(familiarityLevelChangeIndicatorInstance, 3f, 1.5f).setOnComplete(() => {
                        familiarityLevelChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                    });
                }

                else if(GameObject.Find("Coven").GetComponent<CovenManager>().selectedInteraction == "Chat" && !GameManager.Instance.witchCompletionInfoList[GameObject.Find("Coven").GetComponent<CovenManager>().interactedWitchSlot.GetChild(0).GetComponent<WitchInfo>().witch.Id]){
                    // "Good" shows a green "+ 1" rising by 3 units, "Bad" a red "- 1" sinking by 3
                    // units; both fade and destroy themselves when the move ends.
                    if(responseType == "Good"){
                        GameObject familiarityLevelChangeIndicatorInstance = Instantiate(GameManager.Instance.familiarityLevelChangeIndicatorInPlacePrefab, GameObject.Find("Coven").GetComponent<CovenManager>().interactedWitchSlot.transform);
                    
                        familiarityLevelChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                        
                        if (GameObject.Find("Coven").GetComponent<CovenManager>().interactedWitchSlot.name == "WitchSpawnPoint2")
                        {
                            familiarityLevelChangeIndicatorInstance.transform.localRotation = Quaternion.Euler(0, 180, 0);
                        }

                        familiarityLevelChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "+ 1";
                        familiarityLevelChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color32(158, 255, 176, 255);
                        
                        LeanTween.moveLocalY(familiarityLevelChangeIndicatorInstance, 3f, 1.5f).setOnComplete(() => {
                            familiarityLevelChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                        });
                    }

                    else if(responseType == "Bad"){
                        GameObject familiarityLevelChangeIndicatorInstance = Instantiate(GameManager.Instance.familiarityLevelChangeIndicatorInPlacePrefab, GameObject.Find("Coven").GetComponent<CovenManager>().interactedWitchSlot.transform);
                    
                        familiarityLevelChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                        
                        if (GameObject.Find("Coven").GetComponent<CovenManager>().interactedWitchSlot.name == "WitchSpawnPoint2")
                        {
                            familiarityLevelChangeIndicatorInstance.transform.localRotation = Quaternion.Euler(0, 180, 0);
                        }

                        familiarityLevelChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "- 1";
                        familiarityLevelChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color32(255, 158, 158, 255);
                        
                        LeanTween.moveLocalY(familiarityLevelChangeIndicatorInstance, -3f, 1.5f).setOnComplete(() => {
                            familiarityLevelChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                        });
                    }
                }
                else if(GameObject.Find("Coven").GetComponent<CovenManager>().selectedInteraction == "Order"){
                    // Only "Accept" adds an order; declining just closes the panel.
                    if(responseType == "Accept"){
                        GameObject recipeInstance = Instantiate(GameManager.Instance.recipePrefab, GameManager.Instance.ordersContent);
                        GameManager.Instance.activeOrders.Add(recipeInstance);
                        recipeInstance.transform.SetParent(GameManager.Instance.ordersContent);
                        recipeInstance.GetComponent<CanvasGroup>().alpha = 0;
                        // The new order copies recipe, gold, days left, orderer and unique id from
                        // the offered order and is marked as a coven order; it starts transparent
                        // and fades in.
                        recipeInstance.GetComponent<RecipeInfo>().recipe = orderSpawnPoint.GetChild(0).GetComponent<RecipeInfo>().recipe;
                        recipeInstance.GetComponent<RecipeInfo>().goldOffered = orderSpawnPoint.GetChild(0).GetComponent<RecipeInfo>().goldOffered;
                        recipeInstance.GetComponent<RecipeInfo>().daysLeft = orderSpawnPoint.GetChild(0).GetComponent<RecipeInfo>().daysLeft;
                        recipeInstance.GetComponent<RecipeInfo>().orderedBy = orderSpawnPoint.GetChild(0).GetComponent<RecipeInfo>().orderedBy;
                        recipeInstance.GetComponent<RecipeInfo>().uniqueOrderId = orderSpawnPoint.GetChild(0).GetComponent<RecipeInfo>().uniqueOrderId;
                        recipeInstance.GetComponent<RecipeInfo>().isCovenOrder = true;

                        LeanTween.alphaCanvas(recipeInstance.GetComponent<CanvasGroup>(), 1f, 0.5f).setEaseInCubic();
                    }
                }

                // Runs for every interaction type, before selectedInteraction is cleared below, so
                // unlocks always reflect the witch's current level.
                GameObject.Find("Coven").GetComponent<CovenManager>().interactedWitchSlot.GetChild(0).GetComponent<WitchInfo>().CheckForUnlocks();

                // Cleared last, because every branch above reads it.
                GameObject.Find("Coven").GetComponent<CovenManager>().selectedInteraction = string.Empty;
                Destroy(gameObject);
            });
        }       
    }
}
