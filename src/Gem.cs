/*
 * A draggable gem piece for the wand minigame that finishes the selected order when it is dropped
 * on the gem slot. Start picks the gem sprite from the selected recipe id, sizes the rect to that
 * sprite and remembers the start position. The drag handlers move the gem by the pointer delta,
 * and the 2D trigger callbacks track whether it overlaps an object tagged GemSlot. On pointer up,
 * a gem over the slot is placed once: the star rating is adjusted, the matching order is marked
 * ready, counters and ingredient stock are updated, and bonuses run after a one-second delay. A
 * gem dropped anywhere else tweens back to its start position. The code reads and writes shared
 * state on GameManager.Instance throughout.
 */
using TwoPm.TooltipDemo;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using TMPro;
using Random = UnityEngine.Random;

public class Gem : MonoBehaviour, IDragHandler, IEventSystemHandler, IPointerUpHandler, IBeginDragHandler, IPointerDownHandler
{
    /// <summary>
    /// Searched by substring of sprite name in Start; FirstOrDefault returns the first match in
    /// list order, so list order decides when several names contain the same keyword.
    /// </summary>
    public List<Sprite> gemSprites = new();
    /// <summary>
    /// World position taken in Start, and the target of the return tween when a drop misses the
    /// slot.
    /// </summary>
    public Vector3 originalPos;
    /// <summary>
    /// True only while the return tween runs; the tween's completion callback clears it.
    /// </summary>
    private bool isReturningToOrgPos = false;
    public bool isBeingHeld = false;
    /// <summary>
    /// Set and cleared by the trigger callbacks below and read only in OnPointerUp, so the overlap
    /// at release time decides placement.
    /// </summary>
    public bool isOnGemSlot = false;
    /// <summary>
    /// Starts false, so the drag handlers do nothing until it is set true; placement sets it false
    /// again so a placed gem cannot be pulled off the slot.
    /// </summary>
    public bool isDraggable = false;
    /// <summary>
    /// Makes placement a one-time event: once true, later pointer-ups take neither the placement
    /// branch nor the return branch.
    /// </summary>
    public bool isPlaced = false;

    private void Start()
    {
        // Each recipe id selects a sprite by a keyword in its name; 4023 and 4024 also disable
        // RaycastHitThreshold. An id that matches no branch keeps whatever sprite the Image
        // already has.
        if (GameManager.Instance.selectedRecipeId == 4023)
        {
            GetComponent<Image>().sprite = gemSprites.Where(sprite => sprite.name.Contains("lunar")).FirstOrDefault();
            GetComponent<RaycastHitThreshold>().enabled = false;
        }
        else if (GameManager.Instance.selectedRecipeId == 4025)
        {
            GetComponent<Image>().sprite =
                gemSprites.Where(sprite => sprite.name.Contains("void")).FirstOrDefault();
        }
        else if (GameManager.Instance.selectedRecipeId == 4027)
        {
            GetComponent<Image>().sprite =
                gemSprites.Where(sprite => sprite.name.Contains("elder")).FirstOrDefault();
        }
        else if (GameManager.Instance.selectedRecipeId == 4029)
        {
            GetComponent<Image>().sprite =
                gemSprites.Where(sprite => sprite.name.Contains("earthen")).FirstOrDefault();
        }
        else if (GameManager.Instance.selectedRecipeId == 4024)
        {
            GetComponent<Image>().sprite =
                gemSprites.Where(sprite => sprite.name.Contains("solar")).FirstOrDefault();
            GetComponent<RaycastHitThreshold>().enabled = false;
        }
        else if (GameManager.Instance.selectedRecipeId == 4026)
        {
            GetComponent<Image>().sprite =
                gemSprites.Where(sprite => sprite.name.Contains("luminous")).FirstOrDefault();
        }
        else if (GameManager.Instance.selectedRecipeId == 4040)
        {
            GetComponent<Image>().sprite = gemSprites.Where(sprite => sprite.name.Contains("allpurpose"))
                .FirstOrDefault();
        }
        else if (GameManager.Instance.selectedRecipeId == 4045)
        {
            GetComponent<Image>().sprite = gemSprites.Where(sprite => sprite.name.Contains("fire")).FirstOrDefault();
        }
        else if (GameManager.Instance.selectedRecipeId == 4046)
        {
            GetComponent<Image>().sprite = gemSprites.Where(sprite => sprite.name.Contains("water")).FirstOrDefault();
        }
        else if (GameManager.Instance.selectedRecipeId == 4047)
        {
            GetComponent<Image>().sprite = gemSprites.Where(sprite => sprite.name.Contains("air")).FirstOrDefault();
        }
        else if (GameManager.Instance.selectedRecipeId == 4041)
        {
            GetComponent<Image>().sprite =
                gemSprites.Where(sprite => sprite.name.Contains("smart")).FirstOrDefault();
        }
        else if (GameManager.Instance.selectedRecipeId == 4042)
        {
            GetComponent<Image>().sprite =
                gemSprites.Where(sprite => sprite.name.Contains("elemental")).FirstOrDefault();
        }
        else if (GameManager.Instance.selectedRecipeId == 4043)
        {
            GetComponent<Image>().sprite =
                gemSprites.Where(sprite => sprite.name.Contains("clockwork")).FirstOrDefault();
        }
        else if (GameManager.Instance.selectedRecipeId == 4044)
        {
            GetComponent<Image>().sprite =
                gemSprites.Where(sprite => sprite.name.Contains("celestial")).FirstOrDefault();
        }

        // Taken after the sprite is set, so the return tween goes back to where the gem stood when
        // Start ran.
        originalPos = transform.position;
        // Sizes the rect to the sprite's pixel rect, so a 64 x 48 sprite gives a 64 x 48 rect,
        // whichever branch chose it.
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<Image>().sprite.rect.width, GetComponent<Image>().sprite.rect.height);
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Only a draggable gem marks the hand as busy; a non-draggable one leaves hasItemInHand
        // untouched.
        if (isDraggable)
        {
            isBeingHeld = true;
            GameManager.Instance.hasItemInHand = true;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Build mode blocks movement even for a draggable gem.
        if (!GameManager.Instance.isBuildModeOn && isDraggable)
        {
            // The position goes to screen space, gets this event's pointer delta and goes back,
            // e.g. screen (100, 200) plus delta (5, -3) becomes (105, 197); z from
            // WorldToScreenPoint keeps the same depth in the return trip.
            Vector3 cursorPos = Camera.main.WorldToScreenPoint(transform.position);
            
            cursorPos.x += eventData.delta.x;
            cursorPos.y += eventData.delta.y;

            transform.position = Camera.main.ScreenToWorldPoint(cursorPos);
            
            // Runs on every drag event: the gem moves under the minigame panel and becomes its
            // last child, so it draws above its siblings.
            transform.SetParent(GameObject.Find("MinigamePanel(Clone)").transform);
            transform.SetAsLastSibling();

        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }
    
    /// <summary>
    /// The hold flags are cleared on every release, including one where the gem was never
    /// draggable.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        isBeingHeld = false;
        GameManager.Instance.hasItemInHand = false;
        
        // Placement needs the gem to overlap the slot at release and not to have been placed
        // already.
        if (isOnGemSlot && !isPlaced)
        {
            isPlaced = true;
            isDraggable = false;
            // Glides to the GemSlot position over 0.25 s while the rest of this branch runs right
            // away.
            LeanTween.move(gameObject, GameObject.Find("GemSlot").transform.position, 0.25f);
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("GemPlaced").GetComponent<AudioSource>());
            
            // The two UpdateStarRating bonus calls come before HalfRoundRating, so a 0.5 bonus is
            // added before the rating is rounded to a half step.
            if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100803) && GameManager.Instance.ingredientsBuffer.Contains(2013))
            {
                GameObject.Find("StarRating(Clone)").GetComponent<StarRating>().UpdateStarRating(1f);
            }
            if (UnlockablesManager.Instance.unlockedUnlockables.Contains(101202))
            {
                GameObject.Find("StarRating(Clone)").GetComponent<StarRating>().UpdateStarRating(0.5f);
            }
            GameObject.Find("StarRating(Clone)").GetComponent<StarRating>().HalfRoundRating();
            GameObject.Find("StarRating(Clone)").GetComponent<StarRating>().UpdateStarRating(0);

            // Matches the selected unique order id and skips orders already ready, so an order
            // that is done cannot be picked a second time.
            GameObject completedOrder = GameManager.Instance.activeOrders
                .Where(order => order.GetComponent<RecipeInfo>().uniqueOrderId == GameManager.Instance.selectedRecipeUniqueOrderId &&
                                !order.GetComponent<RecipeInfo>().isReady).FirstOrDefault();
            completedOrder.GetComponent<RecipeInfo>().isReady = true;
            // Copied after the rounding above, so the order stores the final rounded rating.
            completedOrder.GetComponent<RecipeInfo>().starRating = GameObject.Find("StarRating(Clone)").GetComponent<StarRating>().rating;
            // The tooltip is rebuilt as TextMeshPro rich text: name, a sprite named after the
            // recipe type, the description with "/z" turned into commas and full-width punctuation
            // turned into ASCII, then days left, gold offered and the star rating text.
            completedOrder.GetComponent<ReactToPointer>().TooltipMessage =
                "<color=white>" + completedOrder.GetComponent<RecipeInfo>().localizedRecipeName + "</color> <sprite name=" + completedOrder.GetComponent<RecipeInfo>().recipe.Type + ">" + "<br>" +
                completedOrder.GetComponent<RecipeInfo>().localizedRecipeDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?")
                    .Replace("（", "(")
                    .Replace("）", ")").Replace("；", ";") + "<br><sprite name=days_left>" +
                completedOrder.GetComponent<RecipeInfo>().daysLeft.ToString() +
                " <sprite name=gold_offered>" + completedOrder.GetComponent<RecipeInfo>().goldOffered + "<br>" + 
                completedOrder.GetComponent<RecipeInfo>().GetStarRatingText(completedOrder.GetComponent<RecipeInfo>().starRating);
            
            GameManager.Instance.numOfWandsCrafted++;

            // Because the check uses >=, Achieve is called again on every placement after the
            // 50th.
            if (GameManager.Instance.numOfWandsCrafted >= 50)
            {
                SteamAchievementManager.Instance.Achieve("Achievement24");
            }
            
            GameManager.Instance.ordersCraftedToday.Add(completedOrder);
            
            // Runs one second later, after the 0.25 s move tween has ended; the lambda captures
            // completedOrder for the bonuses below.
            LeanTween.delayedCall(1f, () =>
            {
                if (GameObject.Find("MinigamePanel(Clone)") != null)
                {
                    GameObject.Find("MinigamePanel").GetComponent<CloseButton>().ClosePanel();
                }
                
                // This bonus needs a 5-star rating; it looks up the order's first ingredientsInfo
                // name in the ingredient list and adds one of that ingredient to the inventory.
                if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100402) && Random.Range(0, 10) < 10 &&
                    completedOrder.GetComponent<RecipeInfo>().starRating == 5)
                {
                    Ingredient originIngredient = GameManager.Instance.ingredients.ingredients
                        .Where(ingredient => ingredient.Name == completedOrder.GetComponent<RecipeInfo>().ingredientsInfo[0]).FirstOrDefault();
                    GameManager.Instance.AddIngredientToInventory(originIngredient.Id, 1);
                }
                if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100802) &&
                    completedOrder.GetComponent<RecipeInfo>().starRating == 5)
                {
                    // Adds 10 gold, refreshes the display and spawns a 100 x 100 "+ 10" indicator
                    // in light green under Wand Box; it moves to local y 3 over 0.5 s and then
                    // fades out and is destroyed.
                    GameManager.Instance.goldAmount += 10;
                    GameManager.Instance.UpdateGoldAmountText();
                    GameObject goldChangeIndicatorInstance =
                        Instantiate(GameManager.Instance.goldChangeIndicatorInPlacePrefab,
                            GameObject.Find("Wand Box").transform);
                    
                    goldChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                    goldChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text =
                        "+ 10";
                    goldChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().color =
                        new Color32(158, 255, 176, 255);
                    LeanTween.moveLocalY(goldChangeIndicatorInstance, 3f , 0.5f)
                        .setOnComplete(() =>
                        {
                            goldChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                        });
                }

                // While the tutorial is on, the next step is shown, an arrow is spawned at the
                // grimoire spawn point, and the third child of the crafting-station blocker is
                // hidden.
                if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
                {
                    TutorialManager.Instance.ShowTutorial(9030);
                    Instantiate(GameManager.Instance.arrowPrefab, GameObject.Find("ArrowSpawnPointGrimoire").transform);
                    
                    GameObject.Find("CraftingStation").GetComponent<CraftingStationAudioManager>().craftingStationBlocker.transform
                        .GetChild(2).gameObject.SetActive(false);
                }
            });
            
            // Runs at once, not in the delayed call: empty names are skipped, and each remaining
            // name takes one unit from the matching inventory item, so a name listed twice is
            // taken twice.
            foreach (string ingredientName in completedOrder.GetComponent<RecipeInfo>().ingredientsInfo.Where(name =>
                         name != string.Empty))
            {
                GameObject ingredient = GameManager.Instance.ingredientsInInventory.Where(ingredient =>
                    ingredient.GetComponent<IngredientInfo>().ingredient.Name == ingredientName).FirstOrDefault();
                ingredient.GetComponent<IngredientInfo>().ingredientAmount--;
                ingredient.GetComponent<IngredientInfo>().UpdateIngredientAmountText();
            }
        }
        else if (!isPlaced)
        {
            // A drop off the slot tweens back over 0.25 s, then the gem moves under GemSpawnPoint
            // at index 0, which draws it behind its siblings there.
            isReturningToOrgPos = true;
            LeanTween.move(gameObject, originalPos, 0.25f).setOnComplete(()=>
            {
                isReturningToOrgPos = false;
                transform.SetParent(GameObject.Find("GemSpawnPoint").transform);
                transform.SetSiblingIndex(0);
            });
        }
    }
    
    /// <summary>
    /// Unity sends these callbacks only for 2D physics contacts, so the gem and the slot need 2D
    /// colliders for isOnGemSlot to change.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("GemSlot"))
        {
            isOnGemSlot = true;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("GemSlot"))
        {
            isOnGemSlot = false;
        }
    }
}
