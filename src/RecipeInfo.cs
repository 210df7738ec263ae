/*
 * Drives one recipe or order card in the shop UI. It copies a Recipe's data into its own fields,
 * picks images, and builds a rich-text tooltip whose content depends on the parent object's name
 * and on the card's ready and identified flags. Start fills the card when the recipe has a nonzero
 * Id and picks a floating or pulsing animation from the parent name. A click on a card in a recipe
 * selection list stores the chosen id and unique order id on GameManager and opens the matching
 * crafting minigame. A later click on a result slot reads those ids back to mark the matching
 * active order ready, or to add a new unidentified nametag. Dragging a card in the order selection
 * panel spawns a draggable copy that carries the order's data and takes over the rest of the drag.
 */
using UnityEngine;
using UnityEngine.UI;
using TwoPm.TooltipDemo;
using TMPro;
using UnityEngine.EventSystems;
using System.Linq;
using System.Collections.Generic;

public class RecipeInfo : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler
{
    /// <summary>
    /// Source data for the card. Start copies it into the fields below only when its Id is nonzero,
    /// so an Id of 0 leaves the card unfilled.
    /// </summary>
    public Recipe recipe;

    public int id;
    public string type;
    public int tier;
    public string recipeName;
    public Image recipeImage;
    public Image itemImage;
    public string description;
    public int totalIngredientTier;
    public string orderedBy;
    /// <summary>
    /// Tells apart orders for the same recipe. Clicks store it in
    /// GameManager.selectedRecipeUniqueOrderId, and collecting a result uses it to find which
    /// active order becomes ready.
    /// </summary>
    public int uniqueOrderId;
    public GameObject recipeProgressPanelPrefab;
    /// <summary>
    /// Set when a brewed result is collected for this order. It switches the tooltip to the version
    /// that shows a star rating instead of ingredients.
    /// </summary>
    public bool isReady = false;
    /// <summary>
    /// Start sets this to true before filling. FillRecipeInfo sets it back to false for a Potion
    /// whose name is not in GameManager.unlockedPotions.
    /// </summary>
    public bool isIdentified = false;
    /// <summary>
    /// Copied from the StarRating object when the order is collected. GetStarRatingText turns it
    /// into star sprites.
    /// </summary>
    public float starRating;
    /// <summary>
    /// Raw ingredient names, used as TextMeshPro sprite names in the tooltip. FillRecipeInfo
    /// appends three entries on each call, empty ones included.
    /// </summary>
    public List<string> ingredientsInfo = new List<string>();
    public List<string> localizedIngredientsInfo = new List<string>();
    public string localizedRecipeType;
    public string localizedRecipeName;
    public string localizedRecipeDescription;
    public string localizedIngredient1;
    public string localizedIngredient2;
    public string localizedIngredient3;

    public float indicatorDecreaseSpeed;
    public float indicatorIncreaseForce;
    /// <summary>
    /// Shown in the tooltip, so it must be set before FillRecipeInfo or UpdateTooltipMessage runs
    /// to appear there.
    /// </summary>
    public int daysLeft;
    public int goldOffered;
    private UITextWithVariable uiTextDaysLeft;
    private UITextWithVariable uiTextGoldOffered;
    public string localizedDaysLeft;

    public bool isAskedFor = false;

    public bool isCovenOrder;
    /// <summary>
    /// Zero means no customer item has been chosen yet. FillRecipeInfo then picks a random one, and
    /// a nonzero value is kept, so copies made in OnBeginDrag show the same item.
    /// </summary>
    public int customerItemId;

    /// <summary>
    /// Guards the result-slot click so a collected result is handled once. It stays true even when
    /// that click only shows a warning.
    /// </summary>
    public bool isCollected;

    void Start()
    {
        // This runs before FillRecipeInfo so the fill can clear the flag again for a locked
        // potion. A nametag created at collection has its false value overwritten here, then
        // restored by the fill.
        isIdentified = true;
        if (recipe.Id != 0)
        {
            FillRecipeInfo();
        }

        if (transform.parent.name == "OrderSelectionPanel")
        {
            // The delay lets the float tween read transform.position.y a moment after Start,
            // instead of at the instant of Start.
            Invoke("PlayFloatingAnimation", 0.01f);
        }

        if (transform.parent.name.StartsWith("ResultSlot"))
        {
            PlayScaleAnimation();
        }
    }

    void PlayFloatingAnimation()
    {
        // Each card gets a random rise of 0.1 to 0.2 units and a random period of 1 to 1.25
        // seconds, so cards in the panel do not bob in step. The ping-pong loop runs until the
        // tween is cancelled.
        LeanTween.moveY(gameObject, transform.position.y + Random.Range(0.1f, 0.2f), Random.Range(1f, 1.25f)).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
    }

    /// <summary>
    /// Fills the card from recipe and then assigns the tooltip through a chain of checks. Later
    /// checks overwrite earlier ones, so the last matching case wins. For example, an identified
    /// Potion card in OrderSelectionPanel first gets the days/gold tooltip in the final else
    /// branch, and the isReady-or-OrderSelectionPanel check then replaces it with the star version.
    /// </summary>
    public void FillRecipeInfo()
    {
        id = recipe.Id;
        type = recipe.Type;
        tier = recipe.Tier;
        recipeName = recipe.Name;
        indicatorDecreaseSpeed = recipe.IndicatorDecreaseSpeed;
        indicatorIncreaseForce = recipe.IndicatorIncreaseForce;

        // Cards whose GameObject name starts with "Order" keep their images untouched. Every other
        // card sets recipeImage from either a customer item or the recipe.
        if(!gameObject.name.StartsWith("Order")){
            // For these four types, the bubble shows the customer's item, and the recipe image
            // goes on the separate itemImage overlay.
            if(type == "Charm" || type == "Curse" || type == "Cleanse" || type == "Apply")
            {
                if (customerItemId == 0)
                {
                    customerItemId = GameManager.Instance.customerItems.customerItems[Random.Range(0, GameManager.Instance.customerItems.customerItems.Count)].Id;
                }
                recipeImage.sprite = GameManager.Instance.customerItems.GetCustomerItemById(customerItemId).OrderBubbleImage;
                
                // Cards whose names start with "DraggableOrder" show only the customer item,
                // without the overlay.
                if (!gameObject.name.StartsWith("DraggableOrder"))
                {
                    itemImage.gameObject.SetActive(true);
                    itemImage.sprite = recipe.Image;
                    if (type == "Cleanse" || type == "Apply")
                    {
                        // Cleanse and Apply overlays keep their native pixel size and are centred
                        // on their parent by anchoring and pivoting at the middle.
                        itemImage.SetNativeSize();
                        itemImage.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
                        itemImage.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
                        itemImage.rectTransform.pivot = new Vector2(0.5f, 0.5f);
                    }
                }
            }
            else{
                recipeImage.sprite = recipe.Image;
            }
        }

        description = recipe.Description;
        ingredientsInfo.Add(recipe.Ingredient1);
        ingredientsInfo.Add(recipe.Ingredient2);
        ingredientsInfo.Add(recipe.Ingredient3);

        uiTextDaysLeft = GameManager.Instance.uiTexts.GetUITextWithVariableByText("Days Left: $");
        uiTextGoldOffered = GameManager.Instance.uiTexts.GetUITextWithVariableByText("Coins Offered: $");

        // Each localized value is read by reflection from a field named as the base name plus the
        // suffix for the current language index. If no such field exists, GetField returns null
        // and the GetValue call throws.
        localizedRecipeType = (string)recipe.GetType().GetField("Type" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(recipe);
        localizedRecipeName = (string)recipe.GetType().GetField("Name" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(recipe);
        localizedRecipeDescription = (string)recipe.GetType().GetField("Description" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(recipe);
        localizedIngredient1 = (string)recipe.GetType().GetField("Ingredient1" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(recipe);
        localizedIngredient2 = (string)recipe.GetType().GetField("Ingredient2" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(recipe);
        localizedIngredient3 = (string)recipe.GetType().GetField("Ingredient3" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(recipe);
        localizedDaysLeft = (string)uiTextDaysLeft.GetType().GetField("Text" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(uiTextDaysLeft);
        localizedIngredientsInfo.Add(localizedIngredient1);
        localizedIngredientsInfo.Add(localizedIngredient2);
        localizedIngredientsInfo.Add(localizedIngredient3);

        // Joins the non-empty ingredients with plus sprites. For example, "a", "b", "" gives
        // "<sprite name=a><sprite name=plus><sprite name=b>". The plus is skipped by comparing
        // each entry with the last non-empty one.
        string ingredientsInfoText = string.Empty;
        foreach (var info in ingredientsInfo.Where(info => info != string.Empty))
        {
            ingredientsInfoText += "<sprite name=" + info + ">";
            if (ingredientsInfo.Where(info => info != string.Empty).Last() != info)
            {
                ingredientsInfoText += "<sprite name=plus>";
            }
        }

        // A potion the player has not unlocked shows "?????" as its name. UpdateTooltipMessage and
        // the result-slot click check recipeName against that same literal.
        if (!GameManager.Instance.unlockedPotions.Contains(recipe.Name) && recipe.Type == "Potion")
        {
            recipeName = "?????";
            localizedRecipeName = "?????".Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
            isIdentified = false;
        }

        if (transform.parent.name == "Order")
        {
            // Every tooltip passes name and description through the same Replace chain. It turns
            // "/z" into a comma and full-width colon, exclamation mark, question mark, parentheses
            // and semicolon into their ASCII forms.
            GetComponent<ReactToPointer>().TooltipMessage = "<color=white>" + localizedRecipeName.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "</color> <sprite name=" + recipe.Type + "><br>" + localizedRecipeDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "<br>" + ingredientsInfoText;
        }
        else if (recipe.Type == "Charm" || recipe.Type == "Curse")
        {
            // Inside the enchantment minigame, a Charm or Curse card omits the days and gold line.
            if (transform.parent.name == "Enchantment Minigame(Clone)")
            {
                GetComponent<ReactToPointer>().TooltipMessage = "<color=white>" + localizedRecipeName.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "</color> <sprite name=" + recipe.Type + "><br>" + localizedRecipeDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "<br>" + ingredientsInfoText;
            }
            else
            {
                GetComponent<ReactToPointer>().TooltipMessage = "<color=white>" + localizedRecipeName.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "</color> <sprite name=" + recipe.Type + "><br>" + localizedRecipeDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "<br>" + ingredientsInfoText + "<br><sprite name=days_left> " + daysLeft.ToString() + " <sprite name=gold_offered> " + goldOffered.ToString();
            }
        }
        else
        {
            GetComponent<ReactToPointer>().TooltipMessage = "<color=white>" + localizedRecipeName.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "</color> <sprite name=" + recipe.Type + "><br>" + localizedRecipeDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "<br>" + ingredientsInfoText + "<br><sprite name=days_left> " + daysLeft.ToString() + " <sprite name=gold_offered> " + goldOffered.ToString();
        }

        // Ready orders, and every card in OrderSelectionPanel, show the star rating in place of
        // the ingredient sprites.
        if (isReady || transform.parent.name == "OrderSelectionPanel")
        {
            string starRatingText = GetStarRatingText(starRating);
            GetComponent<ReactToPointer>().TooltipMessage = "<color=white>" + localizedRecipeName.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "</color> <sprite name=" + recipe.Type + "><br>" + localizedRecipeDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "<br><sprite name=days_left> " + daysLeft.ToString() + " <sprite name=gold_offered> " + goldOffered.ToString() + "<br>" + starRatingText;
        }

        // Unidentified potions and result-slot cards show only the name, the type sprite and the
        // description.
        if(!isIdentified || transform.parent.name.StartsWith("ResultSlot"))
        {
            GetComponent<ReactToPointer>().TooltipMessage = "<color=white>" + localizedRecipeName.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "</color> <sprite name=" + recipe.Type + "><br>" + localizedRecipeDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        }

        // Cards in the discovered potions list always end with the ingredients, without days, gold
        // or stars.
        if (transform.parent.name == "DiscoveredPotionsContent")
        {
            GetComponent<ReactToPointer>().TooltipMessage = "<color=white>" + localizedRecipeName.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "</color> <sprite name=" + recipe.Type + "><br>" + localizedRecipeDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "<br>" + ingredientsInfoText;
        }
    }

    /// <summary>
    /// Converts a rating into five star sprites. For example, 3.7 gives 3 full stars, a half star
    /// (0.7 ≥ 0.5) and 5 − 3 − 1 = 1 empty star, while 2.4 gives 2 full stars and 3 empty ones. A
    /// rating above 5 makes emptyStars negative, so the empty loop simply does not run.
    /// </summary>
    public string GetStarRatingText(float rating)
    {
        string starRating = "";
        int fullStars = Mathf.FloorToInt(rating);
        bool hasHalfStar = (rating - fullStars) >= 0.5f;
        int emptyStars = 5 - fullStars - (hasHalfStar ? 1 : 0);

        for (int i = 0; i < fullStars; i++)
        {
            starRating += "<sprite name=star_full>";
        }

        if (hasHalfStar)
        {
            starRating += "<sprite name=star_half>";
        }

        for (int i = 0; i < emptyStars; i++)
        {
            starRating += "<sprite name=star_empty>";
        }

        return starRating;
    }

    /// <summary>
    /// The checks below are separate ifs, not else-ifs, and each one tests the parent name and the
    /// selection panel's recipeType on its own. In every selection branch,
    /// GetComponent&lt;Image&gt;().color.a == 1 limits clicks to fully opaque entries, and a scroll
    /// velocity of exactly zero ignores clicks while the list is still moving.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        // Potion selection needs no open RecipeProgressPanel clone and excludes CustomPotion
        // entries. Those are handled by the next branch.
        if (GameObject.Find("RecipeProgressPanel(Clone)") == null && transform.parent.name.StartsWith("RecipeSelectionPanelContent") && GameObject.Find("RecipeSelectionPanel").transform.GetComponent<RecipeSelectionPanel>().recipeType == "Potion" && GetComponent<Image>().color.a == 1 && !transform.name.StartsWith("CustomPotion"))
        {
            if (GetComponent<ScrollItemDragForwarder>().scrollRect.velocity.magnitude == 0)
            {
                if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
                {
                    TutorialManager.Instance.ShowTutorial(9023);
                }
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("PickPotion").GetComponent<AudioSource>());
                GameManager.Instance.isBrewingPotion = true;
                GameObject.Find("RecipeSelectionPanel").transform.GetComponent<CloseButton>().ClosePanel();
                GameObject recipeProgressPanelInstance = Instantiate(recipeProgressPanelPrefab, GameObject.Find("CraftingStation").transform);
                recipeProgressPanelInstance.GetComponent<CanvasGroup>().alpha = 0;
                LeanTween.alphaCanvas(recipeProgressPanelInstance.GetComponent<CanvasGroup>(), 1, 0.25f);
                recipeProgressPanelInstance.transform.SetAsLastSibling();
                GameManager.Instance.selectedRecipeId = id;
                GameManager.Instance.selectedRecipeUniqueOrderId = uniqueOrderId;
                // The new progress panel's star rating starts at 2.
                recipeProgressPanelInstance.transform.Find("StarRating").GetComponent<StarRating>().rating = 2;
                GameObject doodleInstance = Instantiate(GameManager.Instance.grimoireDoodlePrefab, GameObject.Find("Grimoire").transform);
                doodleInstance.GetComponent<CanvasGroup>().alpha = 0;
                LeanTween.alphaCanvas(doodleInstance.GetComponent<CanvasGroup>(), 1, 0.25f);
            }
        }
        // A custom potion stores selectedRecipeId 0. When its result is collected, that zero sends
        // the click to the warning branch instead of marking an order ready.
        if (GameObject.Find("RecipeProgressPanel(Clone)") == null && transform.parent.name.StartsWith("RecipeSelectionPanelContent") && transform.name.StartsWith("CustomPotion"))
        {
            if (GetComponent<ScrollItemDragForwarder>().scrollRect.velocity.magnitude == 0)
            {
                GameObject.Find("Audio").transform.Find("PickPotion").GetComponent<AudioSource>().Play();
                GameManager.Instance.isBrewingPotion = true;
                GameObject.Find("RecipeSelectionPanel").transform.GetComponent<CloseButton>().ClosePanel();
                GameObject recipeProgressPanelInstance = Instantiate(recipeProgressPanelPrefab, GameObject.Find("CraftingStation").transform);
                recipeProgressPanelInstance.GetComponent<CanvasGroup>().alpha = 0;
                LeanTween.alphaCanvas(recipeProgressPanelInstance.GetComponent<CanvasGroup>(), 1, 0.25f);
                recipeProgressPanelInstance.transform.SetAsLastSibling();
                GameManager.Instance.selectedRecipeId = 0;
                recipeProgressPanelInstance.transform.Find("StarRating").GetComponent<StarRating>().rating = 2;
                GameObject doodleInstance = Instantiate(GameManager.Instance.grimoireDoodlePrefab, GameObject.Find("Grimoire").transform);
                doodleInstance.GetComponent<CanvasGroup>().alpha = 0;
                LeanTween.alphaCanvas(doodleInstance.GetComponent<CanvasGroup>(), 1, 0.25f);
            }
        }

        // Wand selection stores the ids, then hands over to the wand box minigame.
        if (transform.parent.name.StartsWith("RecipeSelectionPanelContent") && GameObject.Find("RecipeSelectionPanel").transform.GetComponent<RecipeSelectionPanel>().recipeType == "Wand" && GetComponent<Image>().color.a == 1)
        {
            if (GetComponent<ScrollItemDragForwarder>().scrollRect.velocity.magnitude == 0)
            {
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("PickWand").GetComponent<AudioSource>());
                GameObject.Find("RecipeSelectionPanel").transform.GetComponent<CloseButton>().ClosePanel();
                GameManager.Instance.selectedRecipeId = id;
                GameManager.Instance.selectedRecipeUniqueOrderId = uniqueOrderId;
                GameObject.Find("Wand Box").GetComponent<WandBox>().OpenWandMinigame();
            }
        }

        if (transform.parent.name.StartsWith("RecipeSelectionPanelContent"))
        {
            if (GameObject.Find("RecipeSelectionPanel").transform.GetComponent<RecipeSelectionPanel>().recipeType == "Curse" || GameObject.Find("RecipeSelectionPanel").transform.GetComponent<RecipeSelectionPanel>().recipeType == "Charm")
            {
                if (GetComponent<Image>().color.a == 1)
                {
                    if (GetComponent<ScrollItemDragForwarder>().scrollRect.velocity.magnitude == 0)
                    {
                        GameObject.Find("RecipeSelectionPanel").transform.GetComponent<CloseButton>().ClosePanel();
                        GameManager.Instance.selectedRecipeId = id;
                        GameManager.Instance.selectedRecipeUniqueOrderId = uniqueOrderId;
                        GameObject.Find("Magic Circle").GetComponent<MagicCircle>().OpenSpellTracingMinigame();
                        // The minigame is found by its "(Clone)" name 0.25 seconds later, so it
                        // must exist under that name by then. ingredientsInfo is passed as the
                        // same List reference, not as a copy.
                        LeanTween.delayedCall(0.25f, () =>
                        {
                            GameObject.Find("Enchantment Minigame(Clone)").GetComponent<EnchantmentMinigameManager>().ingredientsInfo = ingredientsInfo;
                            GameObject.Find("Enchantment Minigame(Clone)").GetComponent<EnchantmentMinigameManager>().customerItemId = customerItemId;
                        });
                    }
                }
            }
        }

        if (transform.parent.name.StartsWith("RecipeSelectionPanelContent"))
        {
            if(GameObject.Find("RecipeSelectionPanel").transform.GetComponent<RecipeSelectionPanel>().recipeType == "Cleanse" || GameObject.Find("RecipeSelectionPanel").transform.GetComponent<RecipeSelectionPanel>().recipeType == "Apply")
            {
                if (GetComponent<Image>().color.a == 1)
                {
                    if (GetComponent<ScrollItemDragForwarder>().scrollRect.velocity.magnitude == 0)
                    {
                        GameObject.Find("RecipeSelectionPanel").transform.GetComponent<CloseButton>().ClosePanel();
                        GameManager.Instance.selectedRecipeId = id;
                        GameManager.Instance.selectedRecipeUniqueOrderId = uniqueOrderId;
                        GameObject.Find("Water Bowl").GetComponent<WaterBowl>().OpenPoisonCleaningMinigame();
                        // Same delayed hand-off as the enchantment branch: only the customer item
                        // id is passed, to the poison cleaning minigame clone.
                        LeanTween.delayedCall(0.25f, () =>
                        {
                            GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().customerItemId = customerItemId;
                        });
                    }
                }
            }
        }

        // Collecting a brewed result. For an unlocked recipe, it marks the selected order ready.
        // For a locked one, it adds an unidentified nametag unless one for this id is already
        // listed.
        if (transform.parent.name.StartsWith("ResultSlot"))
        {
            if (!isCollected)
            {
                isCollected = true;
                if (GameManager.Instance.unlockedPotions.Contains(recipe.Name))
                {
                    if (GameManager.Instance.selectedRecipeId != 0)
                    {
                        if (GameObject.Find("Arrow(Clone)") != null)
                        {
                            GameObject.Find("Arrow(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                        }
                        // In the tutorial, it points an arrow at the wand box and makes the three
                        // ingredient boxes clickable again.
                        if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
                        {
                            Instantiate(GameManager.Instance.arrowPrefab, GameObject.Find("ArrowSpawnPointWandBox").transform);
                            GameObject.Find("Oddities Box").GetComponent<Image>().raycastTarget = true;
                            GameObject.Find("Minerals Box").GetComponent<Image>().raycastTarget = true;
                            GameObject.Find("Plants Box").GetComponent<Image>().raycastTarget = true;
                        }
                        GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("CollectPotion").GetComponent<AudioSource>());
                        // Picks the first active order that has the stored unique order id and is
                        // not yet ready. Its tooltip is then rebuilt with the rating read from the
                        // StarRating object in the scene.
                        var orderToBeReady = GameManager.Instance.activeOrders.Where(order => order.GetComponent<RecipeInfo>().uniqueOrderId == GameManager.Instance.selectedRecipeUniqueOrderId && order.GetComponent<RecipeInfo>().isReady == false).FirstOrDefault();
                        orderToBeReady.GetComponent<RecipeInfo>().isReady = true;
                        orderToBeReady.GetComponent<RecipeInfo>().starRating = GameObject.Find("StarRating").GetComponent<StarRating>().rating;
                        string starRatingText = orderToBeReady.GetComponent<RecipeInfo>().GetStarRatingText(orderToBeReady.GetComponent<RecipeInfo>().starRating);
                        orderToBeReady.GetComponent<ReactToPointer>().TooltipMessage = "<color=white>" + orderToBeReady.GetComponent<RecipeInfo>().localizedRecipeName + "</color> <sprite name=" + orderToBeReady.GetComponent<RecipeInfo>().recipe.Type + "><br>" + orderToBeReady.GetComponent<RecipeInfo>().localizedRecipeDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "<br><sprite name=days_left>" + orderToBeReady.GetComponent<RecipeInfo>().daysLeft.ToString() + " <sprite name=gold_offered>" + orderToBeReady.GetComponent<RecipeInfo>().goldOffered.ToString() + "<br>" + starRatingText;
                        GameManager.Instance.numOfPotionsBrewed += 1;

                        // The threshold uses >=, so Achieve is called again on each collection
                        // after the count reaches 50.
                        if (GameManager.Instance.numOfPotionsBrewed >= 50)
                        {
                            SteamAchievementManager.Instance.Achieve("Achievement18");
                        }

                        GameManager.Instance.ordersCraftedToday.Add(orderToBeReady);

                        // A 5-star result increments a per-id counter for ids 4001, 4002 and 4003,
                        // each with its own achievement at 5. Every 5-star result also increments
                        // the overall perfect count, whose achievement is at 100.
                        if (orderToBeReady.GetComponent<RecipeInfo>().starRating == 5)
                        {
                            if (orderToBeReady.GetComponent<RecipeInfo>().id == 4001)
                            {
                                GameManager.Instance.numOfPerfectLovePotionsBrewed++;

                                if (GameManager.Instance.numOfPerfectLovePotionsBrewed >= 5)
                                {
                                    SteamAchievementManager.Instance.Achieve("Achievement19");
                                }
                            }
                            else if (orderToBeReady.GetComponent<RecipeInfo>().id == 4002)
                            {
                                GameManager.Instance.numOfPerfectLuckPotionsBrewed++;

                                if (GameManager.Instance.numOfPerfectLuckPotionsBrewed >= 5)
                                {
                                    SteamAchievementManager.Instance.Achieve("Achievement20");
                                }
                            }
                            else if (orderToBeReady.GetComponent<RecipeInfo>().id == 4003)
                            {
                                GameManager.Instance.numOfPerfectHealthPotionsBrewed++;

                                if (GameManager.Instance.numOfPerfectHealthPotionsBrewed >= 5)
                                {
                                    SteamAchievementManager.Instance.Achieve("Achievement21");
                                }
                            }

                            GameManager.Instance.numOfPerfectPotionsBrewed += 1;
                            if (GameManager.Instance.numOfPerfectPotionsBrewed >= 100)
                            {
                                SteamAchievementManager.Instance.Achieve("Achievement22");
                            }
                        }

                        // With unlockable 100202 unlocked, a 5-star result adds one reputation and
                        // shows a "+ 1" indicator over the Cauldron. The indicator rises to local
                        // y 3 over 0.5 seconds and then fades out.
                        if (orderToBeReady.GetComponent<RecipeInfo>().starRating == 5 && UnlockablesManager.Instance.unlockedUnlockables.Contains(100202))
                        {
                            GameManager.Instance.reputationAmount += 1;
                            GameManager.Instance.UpdateReputationAmountText();
                            GameObject repChangeIndicatorInstance = Instantiate(GameManager.Instance.repChangeIndicatorInPlacePrefab, GameObject.Find("Cauldron").transform);
                            repChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                            repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "+ 1";
                            repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color32(158, 255, 176, 255);
                            LeanTween.moveLocalY(repChangeIndicatorInstance, 3.0f, 0.5f).setOnComplete(() =>
                            {
                                repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                            });
                        }
                        // Clears the brewed ingredients before closing the progress panel, so the
                        // next brew starts from an empty buffer.
                        GameManager.Instance.ingredientsBuffer.Clear();
                        GameObject.Find("RecipeProgressPanel(Clone)").transform.Find("RecipeProgressPanel").GetComponent<RecipeProgressPanel>().CloseRecipeProgressPanel();

                        if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
                        {
                            GameObject.Find("CraftingStation").GetComponent<CraftingStationAudioManager>().craftingStationBlocker.transform.GetChild(1).gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        // Reached when selectedRecipeId is 0. The warning appears after 0.1
                        // seconds, slides to local y 0 over 0.5 seconds, and then fades out.
                        GameObject warningMessageInstance = Instantiate(GameManager.Instance.warningMessagePrefab, GameObject.Find("WarningMessageSpawnPoint").transform);
                        LeanTween.delayedCall(0.1f, () =>
                        {
                            warningMessageInstance.GetComponent<CanvasGroup>().alpha = 1;
                        });
                        LeanTween.moveLocalY(warningMessageInstance, 0, 0.5f).setOnComplete(() =>
                        {
                            warningMessageInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                        });
                    }
                }
                else
                {
                    // Objects tagged "Dangerous Experiment" do nothing here beyond being marked
                    // collected.
                    if (!gameObject.CompareTag("Dangerous Experiment"))
                    {
                        // Relies on FillRecipeInfo having renamed locked potion orders to "?????".
                        // This keeps one unidentified nametag per recipe id in activeOrders.
                        if (!GameManager.Instance.activeOrders.Any(order => order.GetComponent<RecipeInfo>().id == id && order.GetComponent<RecipeInfo>().recipeName == "?????"))
                        {
                            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("CollectPotion").GetComponent<AudioSource>());
                            GameObject potionNametagInstance = Instantiate(GameManager.Instance.recipePrefab, GameManager.Instance.ordersContent);
                            potionNametagInstance.transform.SetParent(GameManager.Instance.ordersContent);
                            potionNametagInstance.GetComponent<CanvasGroup>().alpha = 0;
                            // The nametag's own Start runs FillRecipeInfo later with this recipe,
                            // which builds its tooltip and sets isIdentified back to false for a
                            // locked potion.
                            potionNametagInstance.GetComponent<RecipeInfo>().recipe = GetComponent<RecipeInfo>().recipe;
                            potionNametagInstance.GetComponent<RecipeInfo>().isReady = true;
                            potionNametagInstance.GetComponent<RecipeInfo>().isIdentified = false;
                            GameManager.Instance.numOfPotionsBrewed += 1;

                            if(GameManager.Instance.numOfPotionsBrewed >= 50)
                            {
                                SteamAchievementManager.Instance.Achieve("Achievement18");
                            }

                            GameManager.Instance.activeOrders.Add(potionNametagInstance);
                            LeanTween.alphaCanvas(potionNametagInstance.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
                            GameManager.Instance.ingredientsBuffer.Clear();

                            GameObject.Find("RecipeProgressPanel(Clone)").transform.Find("RecipeProgressPanel").GetComponent<RecipeProgressPanel>().CloseRecipeProgressPanel();
                        }
                        else
                        {
                            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("CollectPotion").GetComponent<AudioSource>());
                            GameObject warningMessageInstance = Instantiate(GameManager.Instance.warningMessagePrefab, GameObject.Find("WarningMessageSpawnPoint").transform);
                            LeanTween.delayedCall(0.1f, () =>
                            {
                                warningMessageInstance.GetComponent<CanvasGroup>().alpha = 1;
                            });

                            LeanTween.moveLocalY(warningMessageInstance, 0, 0.5f).setOnComplete(() =>
                            {
                                warningMessageInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                            });
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only cards in OrderSelectionPanel can be dragged. The copy is created as a child, then moved
    /// under "Shop" and made the last sibling so it draws above the other shop UI.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (transform.parent.name == "OrderSelectionPanel")
        {
            GameObject draggableOrderInstance = Instantiate(GameManager.Instance.draggableOrderPrefab, transform);
            draggableOrderInstance.GetComponent<ReactToPointer>().enabled = false;
            // Redirecting pointerPress and pointerDrag sends the remaining drag and release events
            // to the copy instead of this card. Its ReactToPointer is disabled so no tooltip shows
            // while it moves.
            eventData.pointerPress = draggableOrderInstance;
            eventData.pointerDrag = draggableOrderInstance;
            draggableOrderInstance.GetComponent<RecipeInfo>().recipe = recipe;
            draggableOrderInstance.GetComponent<RecipeInfo>().orderedBy = orderedBy;
            draggableOrderInstance.GetComponent<RecipeInfo>().uniqueOrderId = uniqueOrderId;
            draggableOrderInstance.GetComponent<RecipeInfo>().customerItemId = customerItemId;
            draggableOrderInstance.GetComponent<RecipeInfo>().isCovenOrder = isCovenOrder;
            draggableOrderInstance.GetComponent<Image>().sprite = GetComponent<Image>().sprite;
            draggableOrderInstance.transform.SetParent(GameObject.Find("Shop").transform);
            draggableOrderInstance.transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// The body is empty, but implementing IDragHandler is what lets the event system choose this
    /// object as a drag target, and without that OnBeginDrag would not fire.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {

    }

    /// <summary>
    /// Rebuilds the order tooltip from the stored localized text and the current daysLeft and
    /// goldOffered, so those values can change after filling. Locked "?????" cards and Dangerous
    /// Experiment objects are left as they are.
    /// </summary>
    public void UpdateTooltipMessage()
    {
        if (!gameObject.CompareTag("Dangerous Experiment") && recipeName != "?????")
        {
            string ingredientsInfoText = string.Empty;
            foreach (var info in ingredientsInfo.Where(info => info != string.Empty))
            {
                ingredientsInfoText += "<sprite name=" + info + ">";
                if (ingredientsInfo.Where(info => info != string.Empty).Last() != info)
                {
                    ingredientsInfoText += "<sprite name=plus>";
                }
            }
            GetComponent<ReactToPointer>().TooltipMessage = "<color=white>" + localizedRecipeName + "</color> <sprite name=" + recipe.Type + "><br>" + localizedRecipeDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "<br>" + ingredientsInfoText + "<br><sprite name=days_left> " + daysLeft.ToString() + " <sprite name=gold_offered> " + goldOffered.ToString();
        }
    }

    public void PlayScaleAnimation()
    {
        // Pulses the result card between its current scale and 1.1 times its size, every half
        // second, for as long as the tween runs.
        LeanTween.scale(gameObject, Vector3.one * 1.1f, 0.5f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
    }
}
