/*
 * Runs the bazaar screen. On enable it sets up buttons, music, ambience and the merchant idle
 * animation. On the first visit of each in-game day it clears the stall slots, fills them with
 * random ingredients and resets the restock price. Filling goes through
 * PlaceAllIngredientToSlotsAndApplyDiscounts, which places items via PlaceAllIngredientsToSlots
 * and then, a frame later, applies lantern-upgrade and even-day discounts through ApplyDiscount.
 * RestockBazaarSlots repeats the clear-and-fill for gold at a rising price, and
 * CheckIfRestockAffordable recolours the price after every price change. Update plays wind chimes
 * and church bells at randomised intervals.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class BazaarManager : MonoBehaviour
{
    public IngredientList ingredientList;
    public List<Transform> bazaarSlots = new List<Transform>();
    /// <summary>
    /// Rebuilt by ResetBazaarSlots to hold every slot, then shrunk as the even-day discount removes
    /// each slot it picks, so no slot gets two of those discounts in one fill.
    /// </summary>
    public List<Transform> discountableBazaarSlots = new List<Transform>();
    public GameObject ingredientPrefab;
    public List<AudioSource> bazaarAmbienceSounds = new List<AudioSource>();
    public List<AudioSource> bazaarWindChimeSounds = new List<AudioSource>();
    public AudioSource churchBellAmbience;
    public List<AudioSource> bazaarBuyItemSounds = new List<AudioSource>();

    /// <summary>
    /// Seconds since the last wind chime or church bell; Update advances both and resets each one
    /// when its sound plays.
    /// </summary>
    public float windChimeCounter;
    public float churchBellCounter;

    public GameObject sceneTransitionButton;
    public GameObject displayLastTutorialButton;
    public GameObject repLockPrefab;
    /// <summary>
    /// Counts restocks for the current day, starting at 1 on the day's first visit;
    /// RestockBazaarSlots reads it to set the next price.
    /// </summary>
    public int timesRestocked;
    public TMP_Text restockCostText;
    public GameObject bazaarRestockButton;
    public GameObject restockPriceLabel;
    public GameObject mapButton;

    void OnEnable()
    {
        #region Test
        GameManager.Instance.currentScene = gameObject;
        #endregion

        #region Tutorial
        // Outside the tutorial the restock controls and map are shown; during it they keep their
        // scene state and the map is hidden further down.
        if (!GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
        {
            bazaarRestockButton.SetActive(true);
            restockPriceLabel.SetActive(true);
            mapButton.SetActive(true);
        }
        #endregion

        #region Restock Bazaar Slots
        // Stock is rolled only once per in-game day: re-entering the bazaar on the same day keeps
        // the existing items, price and restock count.
        if (GameManager.Instance.bazaarLastInteractedDay != GameManager.Instance.day)
        {
            timesRestocked = 1;
            GameManager.Instance.amountOfIngredientsBoughtFromBazaar = 0;

            // A Straw Basket in the basket spot makes the day's first restock free; otherwise it
            // starts at 5 gold.
            if (GameManager.Instance.basketSpot.transform.childCount != 0 &&
                GameManager.Instance.basketSpot.transform.GetChild(0).GetComponent<SanctuaryUpgradeInfo>().sanctuaryUpgrade.Name == "Straw Basket")
            {
                GameManager.Instance.bazaarRestockCost = 0;
            }
            else
            {
                GameManager.Instance.bazaarRestockCost = 5;
            }

            restockCostText.text = GameManager.Instance.bazaarRestockCost.ToString();

            // The price colour is refreshed after the cost changes and before the slots are
            // cleared and refilled.
            CheckIfRestockAffordable();

            ResetBazaarSlots();
            GameManager.Instance.didBuySomethingFromBazaar = false;
            StartCoroutine("PlaceAllIngredientToSlotsAndApplyDiscounts");
            GameManager.Instance.bazaarLastInteractedDay = GameManager.Instance.day;
        }
        #endregion

        GameManager.Instance.displayLastTutorialButton = displayLastTutorialButton;

        #region Scene Song
        // Random.Range with ints excludes the upper bound, so this picks 0 or 1 and each bazaar
        // track has an even chance; FirstOrDefault leaves the clip null if no track has that name.
        if (Random.Range(0, 2) == 0)
        {
            Music.instance.source.clip = Music.instance.game.ToList().Where(track => track.name == "Bazaar").FirstOrDefault();
        }
        else
        {
            Music.instance.source.clip = Music.instance.game.ToList().Where(track => track.name == "Bazaar 2").FirstOrDefault();
        }
        GameObject.Find("Music").GetComponent<AudioLowPassFilter>().enabled = false;
        Music.instance.source.Play();
        #endregion

        #region Tutorial
        // In the tutorial the player is given 10 gold before the tutorial step is shown, and the
        // map button is hidden.
        if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
        {
            mapButton.SetActive(false);
            GameManager.Instance.goldAmount += 10;
            GameManager.Instance.UpdateGoldAmountText();
            TutorialManager.Instance.ShowTutorial(9020);
        }
        #endregion

        foreach (AudioSource bazaarAmbienceSound in bazaarAmbienceSounds)
        {
            bazaarAmbienceSound.Play();
        }

        #region Scene item variables
        windChimeCounter = 0;
        churchBellCounter = 0;

        var merchant = GameObject.Find("Merchant");
        var merchantAnim = merchant.transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>();
        // Queues the looping idle animation on track 0 after whatever is already playing there.
        merchantAnim.AnimationState.AddAnimation(0, "idle", true, 0);
        #endregion

        GameManager.Instance.UpdateGoldAmountText();
        GameManager.Instance.UpdateReputationAmountText();
    }

    /// <summary>
    /// Places new stock and then layers discounts. A Goldstone lantern takes 5 percent off every
    /// filled discountable slot. Even days discount three distinct random slots by 10, 20 and 30
    /// percent, or 15, 25 and 35 with Goldstone. A Starstone discounts one more slot by 25 percent.
    /// </summary>
    private IEnumerator PlaceAllIngredientToSlotsAndApplyDiscounts()
    {
        // Waiting on the inner coroutine means discounts are applied only after its one-frame
        // wait, when the old items destroyed by ResetBazaarSlots are gone and GetChild(0) is the
        // new item.
        yield return StartCoroutine(PlaceAllIngredientsToSlots());

        if (GameManager.Instance.lanternSpot.GetComponent<SanctuaryUpgradePlacer>().sanctuaryUpgrade.Name == "Goldstone")
        {
            for (int i = 0; i < discountableBazaarSlots.Count; i++)
            {
                if (discountableBazaarSlots[i].childCount != 0)
                {
                    ApplyDiscount(discountableBazaarSlots[i], 5f);
                }
            }
        }

        if (GameManager.Instance.day % 2 == 0)
        {
            if (GameManager.Instance.lanternSpot.GetComponent<SanctuaryUpgradePlacer>().sanctuaryUpgrade.Name != "Goldstone")
            {
                for (int i = 1; i < 4; i++)
                {
                    // The chosen slot is removed after each pick, so the next pick comes from the
                    // remaining slots; with i running 1 to 3 the three discounts are 10, 20 and
                    // 30.
                    Transform selectedSlot = discountableBazaarSlots[Random.Range(0, discountableBazaarSlots.Count)];
                    ApplyDiscount(selectedSlot, i * 10);
                    discountableBazaarSlots.Remove(selectedSlot);
                }
            }
            else
            {
                for (int i = 1; i < 4; i++)
                {
                    Transform selectedSlot = discountableBazaarSlots[Random.Range(0, discountableBazaarSlots.Count)];
                    ApplyDiscount(selectedSlot, i * 10 + 5);
                    discountableBazaarSlots.Remove(selectedSlot);
                }
            }
        }

        if (GameManager.Instance.lanternSpot.GetComponent<SanctuaryUpgradePlacer>().sanctuaryUpgrade.Name == "Starstone")
        {
            // Keeps filled slots whose item's first child is not active in the hierarchy, then
            // picks one of them at random.
            var availableSlots = bazaarSlots
                .Where(slot => slot.childCount != 0 && !slot.GetChild(0).GetChild(0).gameObject.activeInHierarchy).ToList();

            Transform selectedSlot = availableSlots[Random.Range(0, availableSlots.Count)];
            
            ApplyDiscount(selectedSlot, 25);
        }
    }

    /// <summary>
    /// Slots are filled in a fixed layout. Slots 0 and 1 get tier-1 plants, 2 a tier-2 plant, 4 any
    /// tier-1 item, 5 and 6 tier-1 minerals and 8 a tier-1 oddity. Slots 3, 7, 9, 10 and 11 need
    /// 60, 80, 100, 150 and 200 reputation; below that they get a lock object showing the amount.
    /// </summary>
    private IEnumerator PlaceAllIngredientsToSlots()
    {
        PlaceIngredientToSlots(0, 1, "Plant");
        PlaceIngredientToSlots(1, 1, "Plant");
        PlaceIngredientToSlots(2, 2, "Plant");

        #region 60 rep demo limitation
        if (GameManager.Instance.reputationAmount >= 60)
        {
            // Tier 0 means a plant of any tier.
            PlaceIngredientToSlots(3, 0, "Plant");
        }
        else
        {
            var lockedSlot = Instantiate(repLockPrefab, bazaarSlots[3]);
            lockedSlot.transform.GetChild(0).Find("RepCost").GetComponent<TMP_Text>().text = "60";
        }
        #endregion

        PlaceIngredientToSlots(4, 1, "ANY");
        PlaceIngredientToSlots(5, 1, "Mineral");
        PlaceIngredientToSlots(6, 1, "Mineral");

        #region 80 rep demo limitation
        if (GameManager.Instance.reputationAmount >= 80)
        {
            PlaceIngredientToSlots(7, 0, "Mineral");
        }
        else
        {
            var lockedSlot = Instantiate(repLockPrefab, bazaarSlots[7]);
            lockedSlot.transform.GetChild(0).Find("RepCost").GetComponent<TMP_Text>().text = "80";
        }
        #endregion

        PlaceIngredientToSlots(8, 1, "Oddity");

        #region 100 rep demo limitation
        if (GameManager.Instance.reputationAmount >= 100)
        {
            PlaceIngredientToSlots(9, 2, "ANY");
        }
        else
        {
            var lockedSlot = Instantiate(repLockPrefab, bazaarSlots[9]);
            lockedSlot.transform.GetChild(0).Find("RepCost").GetComponent<TMP_Text>().text = "100";
        }
        #endregion

        #region 150 rep demo limitation
        if (GameManager.Instance.reputationAmount >= 150)
        {
            PlaceIngredientToSlots(10, 2, "ANY");
        }
        else
        {
            var lockedSlot = Instantiate(repLockPrefab, bazaarSlots[10]);
            lockedSlot.transform.GetChild(0).Find("RepCost").GetComponent<TMP_Text>().text = "150";
        }
        #endregion

        #region 200 rep demo limitation
        if (GameManager.Instance.reputationAmount >= 200)
        {
            PlaceIngredientToSlots(11, 3, "ANY");
        }
        else
        {
            var lockedSlot = Instantiate(repLockPrefab, bazaarSlots[11]);
            lockedSlot.transform.GetChild(0).Find("RepCost").GetComponent<TMP_Text>().text = "200";
        }
        #endregion

        // Destroy takes effect at the end of the frame, so this wait is what lets the caller see
        // only the freshly placed items.
        yield return null;
    }

    /// <summary>
    /// Picks a random ingredient for one slot and instantiates the prefab there. A nonzero tier
    /// with a named type draws from that type and tier; tier 0 draws from the whole type; type
    /// "ANY" draws from the whole tier. In demo builds only ingredients flagged IncludedInDemo are
    /// eligible. Each query is built twice, once for the count and once to index into.
    /// </summary>
    public void PlaceIngredientToSlots(int slot, int tier, string type)
    {
        if (tier != 0 && type != "ANY")
        {
            // Random.Range over ints excludes the upper bound, so the index runs from 0 to count -
            // 1; with 4 matching ingredients it is 0 to 3.
            Ingredient randomIngredient = DemoManager.instance.IsDemo() ?
                ingredientList.GetIngredientsByType(type).Where(Ingredient => Ingredient.Tier == tier && Ingredient.IncludedInDemo).ToList()[Random.Range(0, ingredientList.GetIngredientsByType(type).Where(Ingredient => Ingredient.Tier == tier && Ingredient.IncludedInDemo).ToList().Count)] :
                ingredientList.GetIngredientsByType(type).Where(Ingredient => Ingredient.Tier == tier).ToList()[Random.Range(0, ingredientList.GetIngredientsByType(type).Where(Ingredient => Ingredient.Tier == tier).ToList().Count)];

            var ingredient = Instantiate(ingredientPrefab, bazaarSlots[slot]);
            ingredient.GetComponent<IngredientInfo>().ingredient = randomIngredient;
        }

        if (tier == 0)
        {
            Ingredient randomIngredient = DemoManager.instance.IsDemo() ?
                ingredientList.GetIngredientsByType(type).Where(Ingredient => Ingredient.IncludedInDemo).ToList()[Random.Range(0, ingredientList.GetIngredientsByType(type).Where(Ingredient => Ingredient.IncludedInDemo).ToList().Count)] :
                ingredientList.GetIngredientsByType(type).ToList()[Random.Range(0, ingredientList.GetIngredientsByType(type).ToList().Count)];

            var ingredient = Instantiate(ingredientPrefab, bazaarSlots[slot]);
            ingredient.GetComponent<IngredientInfo>().ingredient = randomIngredient;
        }

        if (type == "ANY")
        {
            Ingredient randomIngredient = DemoManager.instance.IsDemo() ?
                ingredientList.GetIngredientsByTier(tier).Where(Ingredient => Ingredient.IncludedInDemo).ToList()[Random.Range(0, ingredientList.GetIngredientsByTier(tier).Where(Ingredient => Ingredient.IncludedInDemo).ToList().Count)] :
                ingredientList.GetIngredientsByTier(tier).ToList()[Random.Range(0, ingredientList.GetIngredientsByTier(tier).ToList().Count)];

            var ingredient = Instantiate(ingredientPrefab, bazaarSlots[slot]);
            ingredient.GetComponent<IngredientInfo>().ingredient = randomIngredient;
        }
    }

    /// <summary>
    /// Passes the percentage on only if the slot's first child has IngredientInfo, so a slot whose
    /// first child is not an ingredient is left unchanged.
    /// </summary>
    public void ApplyDiscount(Transform slot, float percentage)
    {
        if (slot.GetChild(0).GetComponent<IngredientInfo>() != null)
        {
            slot.GetChild(0).GetComponent<IngredientInfo>().ApplyDiscount(percentage);
        }
    }

    /// <summary>
    /// Destroys only each slot's first child and refills discountableBazaarSlots with every slot,
    /// whether or not it had an item.
    /// </summary>
    private void ResetBazaarSlots()
    {
        discountableBazaarSlots.Clear();

        foreach (var slot in bazaarSlots)
        {
            if (slot.childCount != 0)
            {
                Destroy(slot.GetChild(0).gameObject);
            }

            discountableBazaarSlots.Add(slot);
        }
    }

    /// <summary>
    /// The int Random.Range is rerolled every frame. The chime plays once the counter reaches a
    /// threshold of 7 to 9 seconds, the bell at 25 to 30. Since a fresh roll happens each frame,
    /// the sound usually fires soon after the lower bound.
    /// </summary>
    private void Update()
    {
        windChimeCounter += Time.deltaTime;
        churchBellCounter += Time.deltaTime;

        if (windChimeCounter >= Random.Range(7, 10))
        {
            windChimeCounter = 0;
            bazaarWindChimeSounds[Random.Range(0, bazaarWindChimeSounds.Count)].Play();
        }

        if (churchBellCounter >= Random.Range(25, 31))
        {
            churchBellCounter = 0;
            churchBellAmbience.Play();
        }
    }

    /// <summary>
    /// Does nothing when gold is short. Otherwise it charges the current price, shows a floating "-
    /// cost" marker, sets the next price and refills the slots. The day starts at 5; with
    /// timesRestocked at 1, 2 and 3 the next costs are 10, 15 and 20, then 20 after that. With a
    /// Straw Basket each is 5 lower: 0, 5, 10, 15, then 15.
    /// </summary>
    public void RestockBazaarSlots()
    {
        if (GameManager.Instance.goldAmount >= GameManager.Instance.bazaarRestockCost)
        {
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Restock").GetComponent<AudioSource>());

            GameManager.Instance.goldAmount -= GameManager.Instance.bazaarRestockCost;
            GameManager.Instance.UpdateGoldAmountText();

            var goldChangeIndicatorInstance = Instantiate(GameManager.Instance.goldChangeIndicatorInPlacePrefab, GameObject.Find("RestockButtonGoldChangeIndicator").transform);
            goldChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
            goldChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "- " + GameManager.Instance.bazaarRestockCost.ToString();
            // The marker rises to local Y 3 over half a second and then fades and destroys itself.
            LeanTween.moveLocalY(goldChangeIndicatorInstance, 3, 0.5f).setOnComplete(() =>
            {
                goldChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            });

            if (GameManager.Instance.basketSpot.transform.childCount != 0 &&
                        GameManager.Instance.basketSpot.transform.GetChild(0).GetComponent<SanctuaryUpgradeInfo>().sanctuaryUpgrade.Name == "Straw Basket")
            {
                GameManager.Instance.bazaarRestockCost = timesRestocked <= 3 ? ((timesRestocked + 1) * 5) - 5 : 15;
            }
            else
            {
                GameManager.Instance.bazaarRestockCost = timesRestocked <= 3 ? (timesRestocked + 1) * 5 : 20;
            }

            timesRestocked++;
            restockCostText.text = GameManager.Instance.bazaarRestockCost.ToString();

            CheckIfRestockAffordable();

            ResetBazaarSlots();
            // Unlike a new day, a restock keeps amountOfIngredientsBoughtFromBazaar and
            // didBuySomethingFromBazaar as they were.
            StartCoroutine("PlaceAllIngredientToSlotsAndApplyDiscounts");
        }
    }

    /// <summary>
    /// Tints the price light red when the cost exceeds current gold and white otherwise; equal gold
    /// counts as affordable, matching the &gt;= check in RestockBazaarSlots.
    /// </summary>
    public void CheckIfRestockAffordable()
    {
        if (GameManager.Instance.bazaarRestockCost > GameManager.Instance.goldAmount)
        {
            restockCostText.color = new Color32(255, 158, 158, 255);
        }
        else
        {
            restockCostText.color = new Color32(255, 255, 255, 255);
        }
    }
}
