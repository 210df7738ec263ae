/*
 * Represents one ingredient item in the UI and reacts to it by where it sits. Start calls
 * FillIngredientInfo, which copies fields from the assigned Ingredient, reads localized text by
 * reflection and builds the hover tooltip. A click is routed by the parent's name or panel (seed
 * selection, bazaar, farming patch, sanctuary or coven, customer slot, wishing tree, altar). Most
 * routes call AddIngredientToInventory, which keeps one inventory object per id in GameManager's
 * shared list and stores the stack count on it. Starting a drag in the brewing or minigame panels
 * hands the drag to a spawned draggable copy.
 */
using System.Linq;
using TMPro;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.UI;

public class IngredientInfo : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler,
    UnityEngine.EventSystems.IBeginDragHandler, UnityEngine.EventSystems.IDragHandler
{
    /// <summary>
    /// Source data for this item; it must be assigned before Start runs, because FillIngredientInfo
    /// reads every value from it.
    /// </summary>
    public Ingredient ingredient;
    /// <summary>
    /// Filled from ingredient in FillIngredientInfo; inventory entries are matched to each other by
    /// this id.
    /// </summary>
    public int id;
    public string type;
    public int tier;
    public string ingredientName;
    public string localizedIngredientType;
    public string localizedIngredientName;
    public string localizedIngredientDescription;
    public Image ingredientImage;
    public string description;
    public int price;
    public int bloomTime;
    /// <summary>
    /// Stack count on the inventory copy; UpdateIngredientAmountText shows it as a label and
    /// destroys the inventory object at zero.
    /// </summary>
    public int ingredientAmount;
    public TMP_Text ingredientAmountText;
    public GameObject discountLabel;
    public GameObject priceLabel;
    /// <summary>
    /// These flags are set on the first click, so further clicks during the fade-out tween are
    /// ignored.
    /// </summary>
    public bool isBought;
    public bool isHarvested;
    public bool isCollected;
    private UITextWithVariable uiTextDaysNeededToBloom;
    [HideInInspector]
    public string localizedTextDaysNeededToBloom;
    
    private void Start()
    {
        // Runs on the frame after Instantiate, so code that sets ingredient right after
        // instantiating this prefab is still picked up here.
        FillIngredientInfo();
    }

    /// <summary>
    /// Copies the plain fields, resolves localized strings, then sets the tooltip and, in a bazaar
    /// slot, the price label.
    /// </summary>
    public void FillIngredientInfo()
    {
        id = ingredient.Id;
        type = ingredient.Type;
        tier = ingredient.Tier;
        ingredientName = ingredient.Name;
        ingredientImage.sprite = ingredient.Image;
        description = ingredient.Description;
        price = ingredient.Price;
        bloomTime = ingredient.BloomTime;

        // The field name is built from a base name plus the suffix for the current language index,
        // and reflection reads that field from the Ingredient. If no field has that name, GetField
        // returns null and the call throws.
        localizedIngredientType = (string) ingredient.GetType()
            .GetField("Type" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex))
            .GetValue(ingredient);
        localizedIngredientName = (string) ingredient.GetType()
            .GetField("Name" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex))
            .GetValue(ingredient);
        localizedIngredientDescription = (string) ingredient.GetType()
            .GetField("Description" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex))
            .GetValue(ingredient);

        //Sets the tooltip message
        uiTextDaysNeededToBloom = GameManager.Instance.uiTexts.GetUITextWithVariableByText("Days needed to bloom: $");
        localizedTextDaysNeededToBloom = (string) uiTextDaysNeededToBloom.GetType()
            .GetField("Text" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex))
            .GetValue(uiTextDaysNeededToBloom);

        // White name, then a TextMeshPro sprite tag named by the untranslated Type, a line break
        // and the description with "/z" turned into commas and full-width punctuation into ASCII.
        GetComponent<ReactToPointer>().TooltipMessage = "<color=white>" + localizedIngredientName + "</color> <sprite name=" + ingredient.Type + "><br>" + localizedIngredientDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        // Seed selection also shows bloom days: with bloomTime 3 the "$" in the template becomes
        // "3". This assignment replaces the tooltip set just above.
        if (transform.parent.name.StartsWith("SeedSelection"))
        {
            GetComponent<ReactToPointer>().TooltipMessage = "<color=white>" + localizedIngredientName + "</color> <sprite name=" + ingredient.Type + "><br>" + localizedIngredientDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "<br>" + localizedTextDaysNeededToBloom.Replace("$", bloomTime.ToString()).Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        }

        // In a bazaar slot the price label is shown and coloured against the current gold.
        if (transform.parent.name.StartsWith("BazaarSlot"))
        {
            priceLabel.SetActive(true);
            priceLabel.transform.GetChild(0).GetComponent<TMP_Text>().text = price.ToString();
            UpdatePriceText();
        }
    }

    /// <summary>
    /// Lowers the price by a percentage and shows a discount badge; e.g. price 50 and 15 gives 50 -
    /// 7.5 = 42.5, floored to 42.
    /// </summary>
    public void ApplyDiscount(float percentage)
    {
        price = Mathf.FloorToInt(price - (price * (percentage / 100)));
        discountLabel.SetActive(true);
        // Badge reads "- 15%" for the example above.
        discountLabel.transform.GetChild(0).GetComponent<TMP_Text>().text = "- " + percentage.ToString() + "%";
        priceLabel.transform.GetChild(0).GetComponent<TMP_Text>().text = price.ToString();
        UpdatePriceText();
        // Rebuilds the tooltip in its base form, without the bloom-days line.
        GetComponent<ReactToPointer>().TooltipMessage = "<color=white>" + localizedIngredientName + "</color> <sprite name=" + ingredient.Type + "><br>" + localizedIngredientDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
    }

    /// <summary>
    /// Compares the price with the current gold; after each purchase it is called again for every
    /// other bazaar slot.
    /// </summary>
    public void UpdatePriceText()
    {
        //If price is higher than the gold amount, the price should be shown in a red colour
        if (price > GameManager.Instance.goldAmount)
        {
            // Light red marks a price above the gold amount; an equal price counts as affordable.
            priceLabel.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color32(255, 158, 158, 255);
        }
    }

    //Select the seed
    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        //Seed selection
        if (GameObject.Find("SeedSelectionPanel(Clone)") != null && transform.IsChildOf(GameObject.Find("SeedSelectionPanel(Clone)").transform))
        {
            // Each planted seed counts; on the first one, with the tutorial enabled, tutorial step
            // 9018 is shown.
            GameAudioManager.instance.Play("Plant");
            GameManager.Instance.numOfSeedsPlanted++;
            if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled == true && GameManager.Instance.numOfSeedsPlanted == 1)
            {
                TutorialManager.Instance.ShowTutorial(9018);
            }

            // Passes this seed's id and bloomTime to the patch picked in FarmingManager; the
            // patch's countdown starts at bloomTime.
            GameObject.Find("FarmingPatches").GetComponent<FarmingManager>().selectedFarmingPatch.GetComponent<FarmingPatch>().plantedSeedId = id;
            GameObject.Find("FarmingPatches").GetComponent<FarmingManager>().selectedFarmingPatch.GetComponent<FarmingPatch>().daysLeftToBloom = bloomTime;
            GameObject.Find("FarmingPatches").GetComponent<FarmingManager>().selectedFarmingPatch.GetComponent<Image>().sprite = GameObject.Find("FarmingPatches").GetComponent<FarmingManager>().selectedFarmingPatch.GetComponent<FarmingPatch>().farmingPatchPlanted;
            // Patch tooltip: the planted text with this name in place of "$", the bloom-days line,
            // and the not-watered text in crimson.
            GameObject.Find("FarmingPatches").GetComponent<FarmingManager>().selectedFarmingPatch.GetComponent<ReactToPointer>().TooltipMessage = GameObject.Find("FarmingPatches").GetComponent<FarmingManager>().selectedFarmingPatch.GetComponent<FarmingPatch>().localizedTextPlantedX.Replace("$", localizedIngredientName).Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "<br>" + localizedTextDaysNeededToBloom.Replace("$", bloomTime.ToString()).Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "<br><color=#DC143C>" + GameObject.Find("FarmingPatches").GetComponent<FarmingManager>().selectedFarmingPatch.GetComponent<FarmingPatch>().localizedTextNotWatered + "</color>";
            // The panel fades for 0.25 s, then is found again by name and destroyed, and the click
            // detector panel is hidden if present.
            LeanTween.alphaCanvas(GameObject.Find("SeedSelectionPanel(Clone)").GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
            {
                Destroy(GameObject.Find("SeedSelectionPanel(Clone)"));
                if (GameObject.Find("ClickDetectorPanel") != null)
                {
                    GameObject.Find("ClickDetectorPanel").SetActive(false);
                }
            });
        }

        //Bazaar purchases
        if (transform.parent.name.StartsWith("BazaarSlot") && price <= GameManager.Instance.goldAmount && !isBought && GameObject.Find("Merchant").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.GetCurrent(0).Animation.Name != "sad")
        {
            // Gold is taken first, so the price checks later in this branch see the new total.
            GameManager.Instance.goldAmount -= price;
            GameManager.Instance.UpdateGoldAmountText();

            // A "- price" indicator is spawned in the slot, rises 3 units over 0.5 s, then fades
            // and destroys itself.
            GameObject goldChangeIndicatorInstance = Instantiate(GameManager.Instance.goldChangeIndicatorInPlacePrefab, transform.parent);
            goldChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
            goldChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "- " + price.ToString();
            LeanTween.moveLocalY(goldChangeIndicatorInstance, 3, .5f).setOnComplete(() =>
            {
                goldChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            });

            AddIngredientToInventory();
            // Set right after adding, so clicks during the 0.25 s fade cannot buy the item again.
            isBought = true;
            GameManager.Instance.didBuySomethingFromBazaar = true;
            GameManager.Instance.amountOfIngredientsBoughtFromBazaar++;
            // Only on the first bazaar purchase: if the basket spot's first child is the
            // "Duplicating Basket" upgrade, a second copy is added after 0.5 s.
            if (GameManager.Instance.amountOfIngredientsBoughtFromBazaar == 1)
            {
                if (GameManager.Instance.basketSpot.transform.childCount != 0)
                {
                    if (GameManager.Instance.basketSpot.transform.GetChild(0).GetComponent<SanctuaryUpgradeInfo>().sanctuaryUpgrade.Name == "Duplicating Basket")
                    {
                        LeanTween.delayedCall(.5f, () =>
                        {
                            AddIngredientToInventory();
                        });
                    }
                }
            }
            
            // With the tutorial on, an arrow is spawned unless one already exists, and the map
            // button is shown.
            if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled == true)
            {
                if (GameObject.Find("Arrow(Clone)") == null)
                    Instantiate(GameManager.Instance.arrowPrefab, GameObject.Find("BazaarMapButtonArrowSpawnPoint").transform);
                GameObject.Find("Bazaar").GetComponent<BazaarManager>().mapButton.SetActive(true);
            }

            // Random.Range with int bounds excludes the upper bound, so the index stays within
            // 0..Count-1.
            GameObject.Find("Bazaar").GetComponent<BazaarManager>().bazaarBuyItemSounds[Random.Range(0, GameObject.Find("Bazaar").GetComponent<BazaarManager>().bazaarBuyItemSounds.Count)].Play();
            // "Sell" plays once and "idle" is queued to loop after it; if "Sell" is already
            // playing, it is not restarted.
            if (GameObject.Find("Merchant").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.GetCurrent(0).Animation.Name != "Sell")
            {
                GameObject.Find("Merchant").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "Sell", false);
                GameObject.Find("Merchant").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.AddAnimation(0, "idle", true, 0);
            }

            // With active ritual 6203, half the price comes back by integer division; a price of 7
            // returns 3.
            if (GameManager.Instance.activeRitualId == 6203)
            {
                GameManager.Instance.goldAmount += price / 2;
                GameManager.Instance.UpdateGoldAmountText(price / 2);
            }
                
            // After the fade the item is destroyed, then every non-empty slot's price colour is
            // refreshed and the restock check runs. ?. skips children that have no IngredientInfo.
            LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0f, .25f).setOnComplete(() =>
            {
                Destroy(gameObject);
                foreach (var slot in GameObject.Find("Bazaar").GetComponent<BazaarManager>().bazaarSlots.Where(slot => slot.childCount != 0))
                {
                    slot.GetChild(0).GetComponent<IngredientInfo>()?.UpdatePriceText();
                }
                GameObject.Find("Bazaar").GetComponent<BazaarManager>().CheckIfRestockAffordable();
            });
        }

        //Farming harvesting
        if (transform.parent.name.StartsWith("FarmingPatch") && !isHarvested)
        {
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("CollectItem").GetComponent<AudioSource>());
            AddIngredientToInventory();
            isHarvested = true;
            transform.parent.GetComponent<FarmingPatch>().plantedSeedId = 0;
            transform.parent.GetComponent<Image>().sprite = transform.parent.GetComponent<FarmingPatch>().farmingPatchNotPlanted;
            transform.parent.GetComponent<ReactToPointer>().TooltipMessage = transform.parent.GetComponent<FarmingPatch>().localizedTextPlantedNone;
            LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0f, .25f).setOnComplete(() =>
            {
                Destroy(gameObject);
            });
            GameManager.Instance.numOfPlantsGrown++;
            // The achievement is requested on every harvest from the 100th onward.
            if (GameManager.Instance.numOfPlantsGrown >= 100)
            {
                SteamAchievementManager.Instance.Achieve("Achievement15");
            }
        }

        //Sanctuary ingredients
        if (transform.parent.name == "Sanctuary" || transform.parent.name == "Coven")
        {
            if (!isCollected)
            {
                AddIngredientToInventory();
                // Stops running tweens such as the PlayFloatingAnimation loop, which would
                // otherwise keep moving the item on Y during the fly-out.
                LeanTween.cancel(gameObject);
                LeanTween.move(gameObject, GameObject.Find("InventoryButton").transform.position, 1f).setEase(LeanTweenType.easeInBack);
                LeanTween.scale(gameObject, Vector3.zero, 1.5f).setEase(LeanTweenType.easeInBack);
                LeanTween.alphaCanvas(gameObject.GetComponent<CanvasGroup>(), 0f, 1.5f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
                {
                    Destroy(gameObject);
                });
                isCollected = true;
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("CollectItem").GetComponent<AudioSource>());
            }
        }

        //Customer target slot
        if (transform.parent.name.StartsWith("CustomerTargetSlot") && !isCollected)
        {
            isCollected = true;
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("CollectItem").GetComponent<AudioSource>());
            transform.SetParent(GameObject.Find("Shop").transform);
            transform.SetAsLastSibling();
            LeanTween.move(gameObject, GameObject.Find("OrderNoteTarget").transform, .5f).setEaseInBack().setOnComplete(() =>
            {
                AddIngredientToInventory();
                Destroy(gameObject);
            });
        }
        
        //Wishing tree
        if (transform.parent.name.StartsWith("WishingTreeSelectionPanel") && !isCollected)
        {
            isCollected = true;
            AddIngredientToInventory();
            transform.parent.GetComponent<CloseButton>().ClosePanel();
            GameObject.Find("Tree").GetComponent<Tree>().didGrantRewards = true;
            GameManager.Instance.treeLastInteractedDay = GameManager.Instance.day;
            LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0f, .25f).setOnComplete(() =>
            {
                Destroy(gameObject);
            });
        }
        
        //Altar
        if (transform.parent.name.StartsWith("AltarIngredientsContent") && !isCollected)
        {
            isCollected = true;
            int coinValue = GameManager.Instance.ingredientsInInventory.Where(ingredient => ingredient.GetComponent<IngredientInfo>().id == id).FirstOrDefault().GetComponent<IngredientInfo>().price;
            int tierValue = GameManager.Instance.ingredientsInInventory.Where(ingredient => ingredient.GetComponent<IngredientInfo>().id == id).FirstOrDefault().GetComponent<IngredientInfo>().tier;
            GameManager.Instance.ingredientsInInventory.Where(ingredient => ingredient.GetComponent<IngredientInfo>().id == id).FirstOrDefault().GetComponent<IngredientInfo>().ingredientAmount--;
            GameManager.Instance.ingredientsInInventory.Where(ingredient => ingredient.GetComponent<IngredientInfo>().id == id).FirstOrDefault().GetComponent<IngredientInfo>().UpdateIngredientAmountText();
            GameObject.Find("AltarIngredientSelectionPanel(Clone)").transform.GetChild(0).GetComponent<AltarIngredientSelectionPanel>().ClosePanel();
            GameManager.Instance.altarLastInteractedDay = GameManager.Instance.day;
            
            // After 0.25 s, Random.Range(0, 2) returns 0 or 1: on 0 the player gets gold of twice
            // the price (12 gives +24), otherwise reputation equal to the tier.
            if (GameManager.Instance.isAltaroftheYoungOnesUpgradeUsed)
            {
                LeanTween.delayedCall(.25f, () =>
                {
                    //Coins (50%)
                    if (Random.Range(0, 2) == 0)
                    {
                        GameManager.Instance.goldAmount += coinValue * 2;
                        GameManager.Instance.UpdateGoldAmountText();

                        GameObject goldChangeIndicatorInstance = Instantiate(GameManager.Instance.goldChangeIndicatorInPlacePrefab, GameObject.Find("AltarRewardSpot").transform);
                        goldChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                        goldChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "+ " + (coinValue * 2).ToString();
                        goldChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color32(158, 255, 176, 255); //(light green)
                        LeanTween.moveLocalY(goldChangeIndicatorInstance, 3, .5f).setOnComplete(() =>
                        {
                            goldChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                        });
                    }
                    //Reputation (50%)
                    else
                    {
                        GameManager.Instance.reputationAmount += tierValue;
                        GameManager.Instance.UpdateReputationAmountText();
                        
                        GameObject repChangeIndicatorInstance = Instantiate(GameManager.Instance.repChangeIndicatorInPlacePrefab, GameObject.Find("AltarRewardSpot").transform);
                        repChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                        repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "+ " + tierValue.ToString();
                        repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color32(158, 255, 176, 255); //(light green)
                        LeanTween.moveLocalY(repChangeIndicatorInstance, 3, .5f).setOnComplete(() =>
                        {
                            repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                        });
                    }
                });
            }
            
            // A random ingredient is spawned invisible at the reward spot and moved under
            // Sanctuary, so clicking it uses the sanctuary branch. It fades in, rises to 1 unit
            // above this item's Y over 1 s, then starts floating.
            if (GameManager.Instance.isAltaroftheOldOnesUpgradeUsed)
            {
                var randomIngredient = GameManager.Instance.ingredients.ingredients[Random.Range(0, GameManager.Instance.ingredients.ingredients.Count)];
                GameObject instantiatedRandomIngredient = Instantiate(GameManager.Instance.ingredientPrefab, GameObject.Find("AltarRewardSpot").transform);
                instantiatedRandomIngredient.GetComponent<CanvasGroup>().alpha = 0;
                instantiatedRandomIngredient.GetComponent<IngredientInfo>().ingredient = randomIngredient;
                // SetParent keeps the world position by default, so the item stays at the reward
                // spot after reparenting.
                instantiatedRandomIngredient.transform.SetParent(GameObject.Find("Sanctuary").transform);
                instantiatedRandomIngredient.transform.SetAsLastSibling();
                LeanTween.alphaCanvas(instantiatedRandomIngredient.GetComponent<CanvasGroup>(), 1f, .5f);
                LeanTween.moveY(instantiatedRandomIngredient, transform.position.y + 1, 1).setOnComplete(() =>
                {
                    instantiatedRandomIngredient.GetComponent<IngredientInfo>().PlayFloatingAnimation();
                });
            }
        }
    }

    /// <summary>
    /// A count of 0 or 1 hides the label; otherwise it reads, for example, "x 3" for 3.
    /// </summary>
    public void UpdateIngredientAmountText()
    {
        if (ingredientAmount == 1 || ingredientAmount == 0)
        {
            ingredientAmountText.gameObject.SetActive(false);
        }
        else
        {
            ingredientAmountText.gameObject.SetActive(true);
            ingredientAmountText.text = "x " + ingredientAmount.ToString();
        }

        // Only an inventory object at zero is removed from the shared list and destroyed; copies
        // elsewhere with amount 0 stay.
        if (ingredientAmount == 0 && transform.parent == GameManager.Instance.inventoryContent)
        {
            GameManager.Instance.ingredientsInInventory.Remove(gameObject);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// If no inventory object with this id exists, a new one is made with count 1. Otherwise the
    /// existing one's count goes up by one.
    /// </summary>
    public void AddIngredientToInventory()
    {
        if (!GameManager.Instance.ingredientsInInventory.Any(ingredient => ingredient.GetComponent<IngredientInfo>().id == id))
        {
            GameObject instantiatedIngredient = Instantiate(GameManager.Instance.ingredientPrefab, GameManager.Instance.inventoryContent);
            GameManager.Instance.ingredientsInInventory.Add(instantiatedIngredient);
            instantiatedIngredient.GetComponent<IngredientInfo>().ingredientAmount++;
            instantiatedIngredient.GetComponent<IngredientInfo>().UpdateIngredientAmountText();
            instantiatedIngredient.transform.SetParent(GameManager.Instance.inventoryContent);
            instantiatedIngredient.GetComponent<CanvasGroup>().alpha = 0;
            // Set after Instantiate; the copy's Start, which copies id and the other fields, runs
            // later and reads this value.
            instantiatedIngredient.GetComponent<IngredientInfo>().ingredient = GameManager.Instance.ingredients.GetIngredientById(id);
            // The new entry fades in over 0.5 s from alpha 0.
            LeanTween.alphaCanvas(instantiatedIngredient.GetComponent<CanvasGroup>(), 1f, .5f).setEaseInCubic();
            return;
        }

        var sameIngredientInInventory = GameManager.Instance.ingredientsInInventory.Where(ingredient => ingredient.GetComponent<IngredientInfo>().id == id).FirstOrDefault();
        sameIngredientInInventory.GetComponent<IngredientInfo>().ingredientAmount++;
        sameIngredientInInventory.GetComponent<IngredientInfo>().UpdateIngredientAmountText();
    }
    
    /// <summary>
    /// Same as the overload above, but adds amount instead of one, both when creating the entry and
    /// when stacking.
    /// </summary>
    public void AddIngredientToInventory(int amount)
    {
        if (!GameManager.Instance.ingredientsInInventory.Any(ingredient => ingredient.GetComponent<IngredientInfo>().id == id))
        {
            GameObject instantiatedIngredient = Instantiate(GameManager.Instance.ingredientPrefab, GameManager.Instance.inventoryContent);
            GameManager.Instance.ingredientsInInventory.Add(instantiatedIngredient);
            instantiatedIngredient.GetComponent<IngredientInfo>().ingredientAmount += amount;
            instantiatedIngredient.GetComponent<IngredientInfo>().UpdateIngredientAmountText();
            instantiatedIngredient.transform.SetParent(GameManager.Instance.inventoryContent);
            instantiatedIngredient.GetComponent<CanvasGroup>().alpha = 0;
            instantiatedIngredient.GetComponent<IngredientInfo>().ingredient = GameManager.Instance.ingredients.GetIngredientById(id);
            LeanTween.alphaCanvas(instantiatedIngredient.GetComponent<CanvasGroup>(), 1f, .5f).setEaseInCubic();
            return;
        }

        var sameIngredientInInventory = GameManager.Instance.ingredientsInInventory.Where(ingredient => ingredient.GetComponent<IngredientInfo>().id == id).FirstOrDefault();
        sameIngredientInInventory.GetComponent<IngredientInfo>().ingredientAmount += amount;
        sameIngredientInInventory.GetComponent<IngredientInfo>().UpdateIngredientAmountText();
    }


    /// <summary>
    /// In the brewing panel, the enchantment minigame or the poison-cleaning minigame, a draggable
    /// copy is spawned. The original stays in its panel.
    /// </summary>
    public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        //If in the Brewing Station, Enchantment Minigame or Poison Cleaning Minigame
        if ((transform.parent.name == "IngredientSelectionPanel" && GameManager.Instance.isBrewingPotion) ||
            (transform.parent.name == "IngredientSelectionPanelVerticalContent" && GameObject.Find("Enchantment Minigame(Clone)") != null) ||
            (transform.parent.name == "IngredientSelectionPanel" && GameObject.Find("PoisonCleaningMinigame(Clone)") != null))
        {
            GameObject dragObject = Instantiate(GameManager.Instance.draggableIngredientPrefab, transform);
            // Pointing pointerPress and pointerDrag at the copy makes the event system send the
            // rest of this drag to it.
            eventData.pointerPress = dragObject;
            eventData.pointerDrag = dragObject;
            dragObject.GetComponent<IngredientInfo>().ingredient = ingredient;
            // Moved under CraftingStation as last sibling so it draws above the panels.
            dragObject.transform.SetParent(GameObject.Find("CraftingStation").transform);
            dragObject.transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Empty; having an IDragHandler lets the event system start a drag on this object at all.
    /// </summary>
    public void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
    }
    
    /// <summary>
    /// Loops up and down by a random 0.1–0.2 units with a random 1–1.25 s leg until
    /// LeanTween.cancel is called; the random values keep items out of step.
    /// </summary>
    public void PlayFloatingAnimation()
    {
        LeanTween.moveY(gameObject, transform.position.y + Random.Range(.1f, .2f), Random.Range(1f, 1.25f)).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
    }
}
