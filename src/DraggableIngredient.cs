/*
 * Lets an ingredient be dragged in the crafting view and, on release, used by whichever station
 * its trigger collider is touching. Trigger enter and exit keep the four station flags current,
 * and OnPointerUp checks them in order: mortar, cauldron, incense burner, water bowl. A mineral on
 * the mortar starts grinding, a non-mineral on the cauldron fills an ingredient slot, an
 * ingredient on an empty burner is placed there, and one in the water bowl sets the cleaning
 * state. Each use takes one from the matching inventory count and appends the id to the ingredient
 * buffer. An unused ingredient drops under gravity.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;

public class DraggableIngredient : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler, IPointerClickHandler
{
    /// <summary>
    /// Cleared once the ingredient lands on a burner or in the water bowl, so later drags leave it
    /// in place.
    /// </summary>
    public bool isDraggable = true;
    /// <summary>
    /// Kept in sync by the trigger callbacks below. More than one can be true when station
    /// colliders overlap; OnPointerUp then takes the first branch whose conditions hold.
    /// </summary>
    public bool onMortar, onCauldron, onIncenseBurner, onWaterBowl;
    /// <summary>
    /// Guards the cauldron branch so one ingredient cannot fill two slots; nothing clears it, since
    /// the object is destroyed after being added.
    /// </summary>
    public bool isAddedToCauldron;
    /// <summary>
    /// The burner whose trigger was last entered, set to null on exit; the incense branch makes it
    /// the ingredient's parent.
    /// </summary>
    public Transform currentBurner;

    public void OnDrag(PointerEventData eventData)
    {
        // Dragging works only while the parent is CraftingStation or IngredientSpawnPoint, so an
        // ingredient moved under a burner no longer follows the pointer.
        if(transform.parent.name == "CraftingStation" || transform.parent.name == "IngredientSpawnPoint")
        {
            if (isDraggable)
            {
                // The position goes to screen space, shifts by the pointer delta in pixels and
                // comes back. Because the z from WorldToScreenPoint is kept, the object keeps its
                // depth and tracks the pointer exactly.
                Vector3 screenPoint = Camera.main.WorldToScreenPoint(transform.position);
                screenPoint.x += eventData.delta.x;
                screenPoint.y += eventData.delta.y;
                transform.position = Camera.main.ScreenToWorldPoint(screenPoint);
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // The mortar takes one mineral at a time. A live pestle target or a leftover dust pile
        // means grinding is still under way, so the release falls through to the later checks.
        if (GetComponent<IngredientInfo>().type == "Mineral" && onMortar && GameObject.Find("PestleTargetPrefab(Clone)") == null && GameObject.Find("PileOfDust(Clone)") == null)
        {
            List<GameObject> ingredientSlots = GameObject.FindGameObjectsWithTag("IngredientSlot").ToList();

            // Requires at least one empty IngredientSlot. With every slot full, the mineral is not
            // taken and falls through to the later checks.
            if(ingredientSlots.Any(slot => slot.transform.childCount == 0))
            {
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("DropMineral").GetComponent<AudioSource>());
                // The shrink runs for 0.25 seconds before Destroy, so the lines below can still
                // read this object's IngredientInfo.
                LeanTween.scale(gameObject, Vector3.zero, 0.25f).setEaseInBack().setOnComplete(() => 
                {
                    Destroy(gameObject);
                });

                // The inventory entry is matched by id. One is subtracted and its label refreshed,
                // so the shown count drops as soon as the ingredient is used.
                GameObject inventoryIngredient = GameManager.Instance.ingredientsInInventory.Where(ingredient => ingredient.GetComponent<IngredientInfo>().id == GetComponent<IngredientInfo>().id).FirstOrDefault();
                inventoryIngredient.GetComponent<IngredientInfo>().ingredientAmount -= 1;

                inventoryIngredient.GetComponent<IngredientInfo>().UpdateIngredientAmountText();

                GameManager.Instance.ingredientsBuffer.Add(GetComponent<IngredientInfo>().id);
                GameObject.Find("IngredientSelectionPanel(Clone)").transform.Find("IngredientSelectionPanel").GetComponent<CloseButton>().ClosePanel();

                // Resetting numOfDismissedPestleTargets before the first target spawns starts each
                // mineral's round from zero.
                GameObject.Find("Mortar").GetComponent<Mortar>().numOfDismissedPestleTargets = 0;

                GameObject.Find("Mortar").GetComponent<Mortar>().SpawnPestleTarget();
                GameObject.Find("Pestle").GetComponent<Pestle>().isDraggable = true;

                GameManager.Instance.mineralInMortarId = GetComponent<IngredientInfo>().id;
                return;
            }
        }

        if (GetComponent<IngredientInfo>().type != "Mineral" && onCauldron)
        {
            List<GameObject> ingredientSlots = GameObject.FindGameObjectsWithTag("IngredientSlot").ToList();

            // isAddedToCauldron stops a second pointer-up during the 0.25 second shrink from
            // filling another slot.
            if (ingredientSlots.Any(slot => slot.transform.childCount == 0) && !isAddedToCauldron)
            {
                isAddedToCauldron = true;

                // The first empty slot, in FindGameObjectsWithTag order, gets a new icon that
                // copies this ingredient's data and fades in over 0.25 seconds.
                GameObject tempSlot = ingredientSlots.Where(slot => slot.transform.childCount == 0).FirstOrDefault();

                if (tempSlot != null)
                {
                    GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("DropObjectIntoCauldron").GetComponent<AudioSource>());
                    GameObject newGO = Instantiate(GameManager.Instance.ingredientPrefab, tempSlot.transform);
                    newGO.GetComponent<IngredientInfo>().ingredient = GetComponent<IngredientInfo>().ingredient;
                    newGO.GetComponent<CanvasGroup>().alpha = 0f;
                    LeanTween.alphaCanvas(newGO.GetComponent<CanvasGroup>(), 1f, 0.25f);
                }

                LeanTween.scale(gameObject, Vector3.zero, 0.25f).setEaseInBack().setOnComplete(() =>
                {
                    Destroy(gameObject);
                });

                GameObject inventoryIngredient = GameManager.Instance.ingredientsInInventory.Where(ingredient => ingredient.GetComponent<IngredientInfo>().id == GetComponent<IngredientInfo>().id).FirstOrDefault();
                inventoryIngredient.GetComponent<IngredientInfo>().ingredientAmount -= 1;
                inventoryIngredient.GetComponent<IngredientInfo>().UpdateIngredientAmountText();

                GameManager.Instance.ingredientsBuffer.Add(GetComponent<IngredientInfo>().id);

                // The cauldron liquid tints toward the ingredient's Color string only when it
                // parses as an HTML color such as #RRGGBB or a color name; otherwise the tint
                // stays as it is.
                if(ColorUtility.TryParseHtmlString(inventoryIngredient.GetComponent<IngredientInfo>().ingredient.Color, out Color newColor)) 
                {
                    StartCoroutine(GameManager.Instance.LerpColor(GameObject.Find("Cauldron").transform.GetChild(0).GetComponent<SkeletonGraphic>().color, newColor, 0.25f, (c) =>
                    {
                        GameObject.Find("Cauldron").transform.GetChild(0).GetComponent<SkeletonGraphic>().color = c;
                    }));
                }

                GameObject.Find("IngredientSelectionPanel(Clone)").transform.Find("IngredientSelectionPanel").GetComponent<CloseButton>().ClosePanel();

                // In the tutorial, after a plant goes in, the plants box stops catching the
                // pointer and the minerals box starts, so the next step must use a mineral.
                if(GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled == true)
                {
                    TutorialManager.Instance.ShowTutorial(TutorialID.CauldronPourMineral);

                    GameObject.Find("Plants Box").GetComponent<Image>().raycastTarget = false;
                    GameObject.Find("Minerals Box").GetComponent<Image>().raycastTarget = true;
                }

                // Brewing can start once exactly two slots are filled and selectedRecipeId is 0.
                // The slots are queried again because the icon added above already counts as a
                // child.
                if(GameObject.FindGameObjectsWithTag("IngredientSlot").Where(slot => slot.transform.childCount != 0).ToList().Count == 2 && GameManager.Instance.selectedRecipeId == 0)
                {
                    GameObject.Find("StartBrewingButton").GetComponent<Button>().interactable = true;
                }

                List<GameObject> newIngredientSlots = GameObject.FindGameObjectsWithTag("IngredientSlot").ToList();

                // When every slot is filled, any pending pestle target is faded out and the pestle
                // locked. Then the recipe progress panel opens the cauldron minigame.
                if(newIngredientSlots.All(slot => slot.transform.childCount != 0))
                {
                    if (GameObject.Find("PestleTargetPrefab(Clone)") != null)
                    {
                        GameObject.Find("Pestle").GetComponent<Pestle>().isDraggable = false;
                        GameObject.Find("PestleTargetPrefab(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                    }
                    GameObject.Find("RecipeProgressPanel").GetComponent<RecipeProgressPanel>().InstantiateCauldronMinigame();
                }
                return;
            }
        }

        // Needs an empty burner. Unlike the other stations, this branch keeps the ingredient in
        // the scene as the burner's child instead of destroying it.
        if(onIncenseBurner && currentBurner.childCount == 0)
        {
            isDraggable = false;
            GetComponent<DraggableIngredient>().enabled = false;

            GameObject.Find("IngredientSelectionPanelVerticallyScrollableVariant(Clone)").transform.Find("IngredientSelectionPanel").GetComponent<CloseButton>().ClosePanel();

            // Reparenting to the burner also takes the ingredient out of OnDrag's allowed parents.
            transform.SetParent(currentBurner);

            GameObject inventoryIngredient = GameManager.Instance.ingredientsInInventory.Where(ingredient => ingredient.GetComponent<IngredientInfo>().id == GetComponent<IngredientInfo>().id).FirstOrDefault();
            inventoryIngredient.GetComponent<IngredientInfo>().ingredientAmount -= 1;
            inventoryIngredient.GetComponent<IngredientInfo>().UpdateIngredientAmountText();

            GameManager.Instance.ingredientsBuffer.Add(GetComponent<IngredientInfo>().id);

            // Moves to 0.37 world units above the burner's centre. When the move ends, a draggable
            // customer item is spawned only if the spawn point is empty, so a second burner does
            // not produce a second item.
            LeanTween.move(gameObject, new Vector2(currentBurner.position.x, currentBurner.position.y + 0.37f), 0.25f).setOnComplete(() =>
            {
                if (GameObject.Find("CustomerItemSpawnPoint").transform.childCount == 0)
                {
                    GameObject newDraggable = Instantiate(GameManager.Instance.draggableCustomerItemPrefab, GameObject.Find("CustomerItemSpawnPoint").transform);
                    // The item is looked up by the customerItemId held by the open enchantment
                    // minigame.
                    newDraggable.GetComponent<CustomerItemInfo>().customerItem = GameManager.Instance.customerItems.GetCustomerItemById(GameObject.Find("Enchantment Minigame(Clone)").GetComponent<EnchantmentMinigameManager>().customerItemId);
                    newDraggable.GetComponent<CanvasGroup>().alpha = 0f;
                    LeanTween.alphaCanvas(newDraggable.GetComponent<CanvasGroup>(), 1f, 0.25f);
                }
            });
            return;
        }

        // One ingredient per cleaning minigame: alreadyAddedIngredient is set below, and it sends
        // any later drop to the else branch.
        if(onWaterBowl && !GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().alreadyAddedIngredient)
        {
            isDraggable = false;

            // The oddities box fades out over 0.25 seconds and is deactivated only when the fade
            // ends.
            LeanTween.alphaCanvas(GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().odditiesBox.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(()=> 
            {
                GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().odditiesBox.SetActive(false);
            });

            GetComponent<DraggableIngredient>().enabled = false;
            GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().alreadyAddedIngredient = true;

            GameObject.Find("IngredientSelectionPanel(Clone)").transform.Find("IngredientSelectionPanel").GetComponent<CloseButton>().ClosePanel();

            LeanTween.scale(gameObject, Vector3.zero, 0.25f).setEaseInBack().setOnComplete(() =>
            {
                Destroy(gameObject);
            });

            GameObject inventoryIngredient = GameManager.Instance.ingredientsInInventory.Where(ingredient => ingredient.GetComponent<IngredientInfo>().id == GetComponent<IngredientInfo>().id).FirstOrDefault();
            inventoryIngredient.GetComponent<IngredientInfo>().ingredientAmount -= 1;
            inventoryIngredient.GetComponent<IngredientInfo>().UpdateIngredientAmountText();

            GameManager.Instance.ingredientsBuffer.Add(GetComponent<IngredientInfo>().id);

            // The ingredient's name picks the water state and symbol, and the path tracer appears
            // when the symbol's fade-in completes. Any other name still uses up the ingredient but
            // sets no state.
            if(GetComponent<IngredientInfo>().ingredientName == "IMP FUR")
            {
                GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().state = "Infernal Water";
                GameObject symbol = Instantiate(GameManager.Instance.infernalWaterSymbolPrefab, GameObject.Find("MinigamePanel(Clone)").transform);
                symbol.GetComponent<CanvasGroup>().alpha = 0f;
                LeanTween.alphaCanvas(symbol.GetComponent<CanvasGroup>(), 1f, 0.25f).setOnComplete(() =>
                {
                    GameObject pathTracer = Instantiate(GameManager.Instance.waterBowlPathTracerPrefab, GameObject.Find("MinigamePanel(Clone)").transform);
                    pathTracer.GetComponent<CanvasGroup>().alpha = 0f;
                    LeanTween.alphaCanvas(pathTracer.GetComponent<CanvasGroup>(), 1f, 0.25f);
                });
            }
            else if (GetComponent<IngredientInfo>().ingredientName == "FAIRY DUST")
            {
                GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().state = "Holy Water";
                GameObject symbol = Instantiate(GameManager.Instance.holyWaterSymbolPrefab, GameObject.Find("MinigamePanel(Clone)").transform);
                symbol.GetComponent<CanvasGroup>().alpha = 0f;
                LeanTween.alphaCanvas(symbol.GetComponent<CanvasGroup>(), 1f, 0.25f).setOnComplete(() =>
                {
                    GameObject pathTracer = Instantiate(GameManager.Instance.waterBowlPathTracerPrefab, GameObject.Find("MinigamePanel(Clone)").transform);
                    pathTracer.transform.SetParent(GameObject.Find("MinigamePanel(Clone)").transform);
                    pathTracer.GetComponent<CanvasGroup>().alpha = 0f;
                    LeanTween.alphaCanvas(pathTracer.GetComponent<CanvasGroup>(), 1f, 0.25f);
                });
            }
        } 
        else
        {
            // Reached when the water bowl branch does not apply and no earlier branch returned.
            // The ingredient falls under gravity, stops catching pointer events, and is destroyed
            // after 10 seconds.
            GetComponent<Rigidbody2D>().gravityScale = 1f;
            GetComponent<Image>().raycastTarget = false;
            Destroy(gameObject, 10f);
        }
    }

    /// <summary>
    /// Sets the flag for the station tag entered. A burner also records its transform so
    /// OnPointerUp knows which burner to use.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag("Mortar"))
        {
            onMortar = true;
            return;
        }

        if (other.CompareTag("Cauldron"))
        {
            onCauldron = true;
            return;
        }

        if(other.CompareTag("IncenseBurner"))
        {
            onIncenseBurner = true;
            currentBurner = other.transform;
            return;
        }

        if (other.CompareTag("WaterBowl"))
        {
            onWaterBowl = true;
        }
    }

    /// <summary>
    /// Clears the matching flag on leaving. Leaving a burner also nulls currentBurner, which is
    /// safe because onIncenseBurner is false first, so the burner branch never reads it.
    /// </summary>
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Mortar"))
        {
            onMortar = false;
            return;
        }

        if (other.CompareTag("Cauldron"))
        {
            onCauldron = false;
            return;
        }

        if (other.CompareTag("IncenseBurner"))
        {
            onIncenseBurner = false;
            currentBurner = null;
            return;
        }

        if (other.CompareTag("WaterBowl"))
        {
            onWaterBowl = false;
        }
    }
}
