/*
 * Runs the shop's working day. Start either restores a saved game into GameManager or sets up a
 * new one. OnEnable advances the game by one day each time the shop object is enabled, and Update
 * counts the clock down and ends the day once all customer slots are empty. Unity calls OnEnable
 * before Start, so on the first activation the per-day steps run first and Start then overwrites
 * the day, orders, farming lists and counters with saved values. SaveData writes the state back
 * through Save.instance.Game, and only when OnEnable finds GameManager's isProceedingToNextDay
 * set.
 */
using System.Collections.Generic;
using System.Linq;
using Coffee.UIEffects;
using Spine;
using Spine.Unity;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Reaches many scene objects by name at runtime, among them GameCanvas, Music, CustomerSlots,
/// Familiar, Shop, ACTIVE4, Audio and Wand. GameObject.Find returns null for a missing or inactive
/// object, so renaming or disabling any of them makes the chained GetComponent calls throw.
/// </summary>
public class ShopTimer : MonoBehaviour
{
    /// <summary>
    /// Update rewrites this text every frame. It is shown from day 2 on, or when the tutorial ends
    /// on day 2, and it is hidden again when the day ends outside the tutorial.
    /// </summary>
    [SerializeField] TMP_Text timerText;
    /// <summary>
    /// Length of one shop day. It is copied into remainingTime on every OnEnable, so a change takes
    /// effect from the next day.
    /// </summary>
    [SerializeField] float dayDurationInSeconds;
    
    /// <summary>
    /// Seconds left in the current day. Update lowers it only while the clock is not paused, and
    /// clamps it to 0 once it goes negative. It is public, so other code can read or change it
    /// between frames.
    /// </summary>
    public float remainingTime;
    
    /// <summary>
    /// Each source gets Play on every OnEnable; nothing in this class stops them.
    /// </summary>
    public List<AudioSource> shopAmbienceSounds = new List<AudioSource>();
    
    /// <summary>
    /// These three buttons and shopSignButton are hidden or locked by OnEnable at the start of each
    /// day. Update brings them back when the day ends, except while the tutorial is running.
    /// </summary>
    public GameObject sceneTransitionButton;
    public GameObject mapButton;
    public GameObject buildButton;
    /// <summary>
    /// Not used by this class itself; OnEnable hands the reference to GameManager each time the
    /// shop is enabled.
    /// </summary>
    public GameObject displayLastTutorialButton;

    /// <summary>
    /// Latch that keeps Update from repeating the end-of-day steps on later frames. Within this
    /// class, only OnEnable clears it, so the next day can end.
    /// </summary>
    public bool didLastCustomerLeave;


    /// <summary>
    /// While this panel or customizationPanel is active in the hierarchy, the clock is paused and
    /// the day cannot end. Start opens both for a new game.
    /// </summary>
    public GameObject difficultyModeSelectionPanel;
    public GameObject customizationPanel;
    /// <summary>
    /// In a continued game, Start gives its ShopSignFrame and ShopSignIcon children their sprites
    /// from the saved ids.
    /// </summary>
    public GameObject shopSign;
    public Button shopSignButton;

    /// <summary>
    /// Runs each time the shop object is enabled and moves the game forward one day. Steps that
    /// change stored state come before SaveData at the end, so a save made here reflects the new
    /// day. On the first activation it runs before Start, so whatever Start loads from the save
    /// replaces what this sets.
    /// </summary>
    private void OnEnable()
    {
        GameManager.Instance.currentScene = gameObject;
        
        
        didLastCustomerLeave = false;
        
        GameManager.Instance.displayLastTutorialButton = displayLastTutorialButton;

        foreach (AudioSource bg in shopAmbienceSounds)
        {
            bg.Play();
        }

            // Each order queued in ordersToDestroy is dropped from activeOrders and destroyed,
            // costing reputation of twice its recipe's MaxIngredientTier. An order with tier 3
            // costs 6. The loop walks ordersToDestroy while removing from activeOrders, a
            // different list, and ordersToDestroy is only cleared after the loop.
            foreach (var order in GameManager.Instance.ordersToDestroy)
            {
                GameManager.Instance.activeOrders.Remove(order);
                GameManager.Instance.reputationAmount -= 2 * order.GetComponent<RecipeInfo>().recipe.MaxIngredientTier;
                GameManager.Instance.UpdateReputationAmountText();
                // Destroy takes effect at the end of the frame, but the order is already out of
                // activeOrders, so the days-left loop below never touches it.
                Destroy(order);
            }
            GameManager.Instance.ordersToDestroy.Clear();
            
            // The per-day tallies start empty for the new day. Anything built from yesterday's
            // lists has to read them before the shop is enabled again.
            GameManager.Instance.ordersCraftedToday.Clear();
            GameManager.Instance.ordersExpiredToday.Clear();
            GameManager.Instance.ordersLeft.Clear();
            GameManager.Instance.ordersTakenToday.Clear();
            GameManager.Instance.recipesDiscoveredToday.Clear();
        
        // Picks the shop track. Each branch calls Random.Range(0, 3) anew. Shop 1 therefore comes
        // up 1 time in 3, Shop 2 2 times in 9 (2/3 × 1/3), and Shop 3 4 times in 9. If no clip in
        // the Music list has the wanted name, FirstOrDefault yields null and the source is left
        // with no clip.
        if (Random.Range(0, 3) == 0)
        {
            GameObject.Find("Music").GetComponent<Music>().source.clip = GameObject.Find("Music").GetComponent<Music>().game.ToList().Where(track => track.name == "Shop 1").FirstOrDefault(); // Plays the Shop 1 song.
        }
        else if (Random.Range(0, 3) == 1)
        {
            GameObject.Find("Music").GetComponent<Music>().source.clip = GameObject.Find("Music").GetComponent<Music>().game.ToList().Where(track => track.name == "Shop 2").FirstOrDefault(); // Plays the Shop 2 song.
        }
        else 
        {
            GameObject.Find("Music").GetComponent<Music>().source.clip = GameObject.Find("Music").GetComponent<Music>().game.ToList().Where(track => track.name == "Shop 3").FirstOrDefault(); // Plays the Shop 3 song.
        }
        
        if (!GameObject.Find("Music").GetComponent<Music>().source.isPlaying)
        {
            GameObject.Find("Music").GetComponent<Music>().source.Play();
        }
        
        // The low-pass filter on the Music object is switched off, so the shop music plays without
        // it.
        GameObject.Find("Music").GetComponent<AudioLowPassFilter>().enabled = false;
        

        // Update subtracts Time.deltaTime, which scales with timeScale. A timeScale left at 0
        // would freeze the countdown, so it is forced back to 1 before the clock is refilled.
        Time.timeScale = 1;
        remainingTime = dayDurationInSeconds;
        
        // The day advances by one here. On a continued game's first activation, Start replaces
        // this with the saved day.
        GameManager.Instance.day = GameManager.Instance.day + 1;

        // These checks use >=, so they fire again on every later day and hand
        // SteamAchievementManager the same id each time.
        if (GameManager.Instance.day >= 7)
        {
            SteamAchievementManager.Instance.Achieve("Achievement2");
        }
        
        if (GameManager.Instance.day >= 30)
        {
            SteamAchievementManager.Instance.Achieve("Achievement3");
        }
        
        
        
        // Counts days while the junkie is missing. The comparison further down follows the
        // increment. With a duration of 3, the counter reads 1, 2, then 3 on the third enable, and
        // the junkie returns then.
        if (GameManager.Instance.isPotionJunkieMissing)
        {
            GameManager.Instance.daysPassedSincePotionJunkieWentMissing += 1;
        }

        // Day 2 of a tutorial game turns the tutorial off and stores TutorialToggle as 0, so Start
        // will not turn it on for a later new game. It then shows the timer and places shop
        // upgrade 5038 under ACTIVE4. A game started without the tutorial already received that
        // upgrade in Start.
        if (GameManager.Instance.day == 2 && GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
        {
            GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled = false;
            Save.instance.PlayerPrefs.SetInt("TutorialToggle", 0);
            timerText.gameObject.SetActive(true);
            Instantiate(GameManager.Instance.shopUpgradePrefab, GameObject.Find("ACTIVE4").transform).GetComponent<ShopUpgradeInfo>().shopUpgrade =
                GameManager.Instance.shopUpgrades.GetShopUpgradeById(5038);
        }
        

        // From day 2 on, the timer is made visible. On day 1 it keeps whatever state the scene
        // gives it.
        if (GameManager.Instance.day >= 2)
        {
            timerText.gameObject.SetActive(true);
        }
        
        
        // Every active order loses one day per enable, floored at 0, so an order already at 0
        // stays there rather than reaching -1. Its tooltip is then refreshed to show the new
        // count.
        foreach(var order in GameManager.Instance.activeOrders)
        {
            order.GetComponent<RecipeInfo>().daysLeft -= 1;
            order.GetComponent<RecipeInfo>().daysLeft = order.GetComponent<RecipeInfo>().daysLeft >= 0 ? order.GetComponent<RecipeInfo>().daysLeft : 0;
            order.GetComponent<RecipeInfo>().UpdateTooltipMessage();

            // The expired marker appears on orders that reached 0, except those tagged Dangerous
            // Experiment or whose recipe name is exactly ?????.
            if (order.GetComponent<RecipeInfo>().daysLeft == 0 && !order.CompareTag("Dangerous Experiment") && order.GetComponent<RecipeInfo>().recipeName != "?????")
            {
                order.transform.Find("ExpiredIndicator").gameObject.SetActive(true);
            }
        }
        
        // Clears isAskedFor on every order that has it, so no order carries the flag into the new
        // day. Setting the flag does not change activeOrders, so the lazy Where stays valid during
        // the loop.
        foreach (GameObject order in GameManager.Instance.activeOrders.Where(order => order.GetComponent<RecipeInfo>().isAskedFor))
        {
            order.GetComponent<RecipeInfo>().isAskedFor = false;
        }

        // This is an equality test, so the junkie returns only on the day the counter exactly
        // matches the stored duration; the counter is then reset for the next absence.
        if (GameManager.Instance.daysPassedSincePotionJunkieWentMissing == GameManager.Instance.howLongWillThePotionJunkieBeMissing)
        {
            GameManager.Instance.isPotionJunkieMissing = false;
            GameManager.Instance.daysPassedSincePotionJunkieWentMissing = 0;
        }
        
        // Texts are refreshed and the start-of-day gold and reputation recorded after the order
        // penalties above. This happens before the suggestion-box bonus below, so that bonus shows
        // up as part of the new day's reputation change.
        GameManager.Instance.UpdateDayInfoText();
        GameManager.Instance.UpdateGoldAmountText();
        GameManager.Instance.UpdateReputationAmountText();
        
        GameManager.Instance.goldAmountAtTheStartOfTheDay = GameManager.Instance.goldAmount;
        GameManager.Instance.reputationAmountAtTheStartOfTheDay = GameManager.Instance.reputationAmount;
        
        
        // Both visit flags start false so each can be set again during the new day.
        GameManager.Instance.didPotionJunkieVisit = false;
        GameManager.Instance.didShadyCustomerVisit = false;
        
        sceneTransitionButton.SetActive(false);
        mapButton.SetActive(false);
        buildButton.SetActive(false);
        shopSignButton.interactable = false;
        
        
        // On a continued game, Start later clears and refills the farming lists from the save,
        // replacing what is built here.
        GameManager.Instance.farmingManager.PopulateFarmingPatchInfoLists();

        // Reads the day stored by the last save before SaveData below runs. The indicator
        // therefore appears whenever an earlier save exists. On a fresh game the stored day is 0
        // and no indicator is shown.
        if (Save.instance.Game.GetCurrentDay(0) != 0)
        {
            Instantiate(GameManager.Instance.autoSaveIndicatorPrefab, transform);
        }

        // Adds 5 reputation each day while the suggestion-box upgrade is in use. Unlike the plain
        // refreshes above, the update call receives the 5.
        if (GameManager.Instance.isSuggestionBoxUpgradeUsed)
        {
            GameManager.Instance.reputationAmount += 5;
            GameManager.Instance.UpdateReputationAmountText(5);
        }
        
        // Saving runs last, so the stored values include the decremented order days, the
        // destroyed-order penalties and the suggestion-box bonus. The flag is cleared afterwards,
        // so later enables skip saving unless something sets it again.
        if (GameManager.Instance.isProceedingToNextDay)
        {
            SaveData();
            GameManager.Instance.isProceedingToNextDay = false;
        }
    }

    /// <summary>
    /// Writes the whole game state through Save.instance.Game. Each setter is called with no
    /// arguments, so what gets stored is whatever state exists at the moment SaveData runs. The
    /// active orders are stored as several parallel lists: ids, orderer, ready state, coven flag,
    /// star rating, days left, item id, gold and unique id. Start reads them back by one shared
    /// index, so all of them must keep the same length and order.
    /// </summary>
    public void SaveData()
    {
        // Start treats a stored day of 0 as no save at all, so the day written here is what makes
        // the game continuable.
        Save.instance.Game.SetCurrentDay();
        Save.instance.Game.SetGoldAmount();
        Save.instance.Game.SetReputationAmount();
        Save.instance.Game.SetIngredientsInInventory();
        Save.instance.Game.SetIngredientAmounts();
        Save.instance.Game.SetOrdersInInventory();
        Save.instance.Game.SetOrdersInInventoryOrderedByInfo();
        Save.instance.Game.SetOrdersInInventoryReadyStatus();
        Save.instance.Game.SetOrdersInInventoryIsCovenOrderInfo();
        Save.instance.Game.SetOrdersInInventoryStarRatingInfo();
        Save.instance.Game.SetShopUpgrades();
        Save.instance.Game.SetNumOfThievesHexed();
        Save.instance.Game.SetNumOfFortunesTold();
        Save.instance.Game.SetNumOfOrdersDelivered();
        Save.instance.Game.SetNumOfCrystalsMined();
        Save.instance.Game.SetNumOfOdditiesFoundInTheLake();
        Save.instance.Game.SetNumOfPlantsGrown();
        Save.instance.Game.SetNumOfStainsCleaned();
        Save.instance.Game.SetNumOfFamiliarsFed();
        Save.instance.Game.SetNumOfChaosRitualsPerformed();
        Save.instance.Game.SetNumOfBalanceRitualsPerformed();
        Save.instance.Game.SetNumOfOrderRitualsPerformed();
        Save.instance.Game.SetNumOfOrdersAccepted();
        Save.instance.Game.SetUnlockedPotions();
        // The four farming lists are read back by patch index in Start. Each must hold at least
        // one entry per farming patch.
        Save.instance.Game.SetPlantedSeedIds();
        Save.instance.Game.SetDaysLeftToBloomInfo();
        Save.instance.Game.SetIsWateredInfo();
        Save.instance.Game.SetIsFarmingPatchLockedInfo();
        Save.instance.Game.SetUnlockedUpgrades();
        Save.instance.Game.SetOrdersInInventoryDaysLeftInfo();
        Save.instance.Game.SetOrdersInInventoryCustomerItemIdInfo();
        Save.instance.Game.SetOrdersInInventoryGoldOfferedInfo();
        Save.instance.Game.SetOrdersInInventoryUniqueOrderIdInfo();
        Save.instance.Game.SetIsPotionJunkieMissing();
        Save.instance.Game.SetHowLongWillThePotionJunkieBeMissing();
        Save.instance.Game.SetDaysPassedSincePotionJunkieWentMissing();
        Save.instance.Game.SetNumOfPotionsBrewed();
        Save.instance.Game.SetNumOfPerfectLovePotionsBrewed();
        Save.instance.Game.SetNumOfPerfectLuckPotionsBrewed();
        Save.instance.Game.SetNumOfPerfectHealthPotionsBrewed();
        Save.instance.Game.SetNumOfPerfectPotionsBrewed();
        Save.instance.Game.SetNumOfDangerousExperimentsBrewed();
        Save.instance.Game.SetNumOfWandsCrafted();
        Save.instance.Game.SetNumOfCustomerItemsEnchanted();
        Save.instance.Game.SetNumOfSlimeCatsRescued();
        Save.instance.Game.SetGiftAmount();
        // Familiarity levels, chat progresses and completion info are restored in Start by
        // position onto GameManager's dictionary keys. The order written here must match the keys'
        // enumeration order at load.
        Save.instance.Game.SetWitchFamiliarityLevels();
        Save.instance.Game.SetTotalFamiliarityLevel();
        Save.instance.Game.SetUnlockedUnlockables();
        Save.instance.Game.SetUnlockedWands();
        Save.instance.Game.SetWaterBowlState();
        Save.instance.Game.SetDifficultyMode();
        Save.instance.Game.SetNumOfPoisonedItemsCleaned();
        Save.instance.Game.SetNumOfPoisonedItemsApplied();
        Save.instance.Game.SetNumOfCoinsGainedFromCustomers();
        Save.instance.Game.SetDidGiveGiftToWitch();
        Save.instance.Game.SetNumOfWandOrdersTakenFromCoven();
        Save.instance.Game.SetCompletedQuests();
        Save.instance.Game.SetDidUnlockCoven();
        Save.instance.Game.SetDidShowMiddlerNotification();
        Save.instance.Game.SetDidShowWitchNotification();
        Save.instance.Game.SetDidShowLordNotification();
        Save.instance.Game.SetDidShowRoyalNotification();
        Save.instance.Game.SetUnlockedWitchesAtCoven();
        Save.instance.Game.SetWitchChatProgresses();
        Save.instance.Game.SetWitchCompletionInfoList();
        Save.instance.Game.SetDidShowWelcomeToCovenMessage();
        Save.instance.Game.SetDidShowJunkieMessage();
        Save.instance.Game.SetDidShowShadyMessage();
        Save.instance.Game.SetDidShowSilhouetteMessage();
        Save.instance.Game.SetDidShowInspectorMessage();
        Save.instance.Game.SetDidShowSanctuaryMessage();
        Save.instance.Game.SetDidShowEnchantmentMessage();
        Save.instance.Game.SetDidShowPoisonMessage();
        Save.instance.Game.SetDidShowReturningCustomerMessage();
        Save.instance.Game.SetDidShowRepLowMessage();
        Save.instance.Game.SetDidStartWithTutorial();
        Save.instance.Game.SetDidDiscoverAllRecipesInDemo();
        Save.instance.Game.SetDidShowCovenUnlockedAlert();
        // Sanctuary and basket-and-pitchfork upgrades are read back by spot index, with 0 standing
        // for an empty spot.
        Save.instance.Game.SetSanctuaryUpgrades();
        Save.instance.Game.SetBasketAndPitchforkUpgrades();
        Save.instance.Game.SetDidGiveDangerousExperimentToPaladin();
        Save.instance.Game.SetDidEnterTheCoven();
        Save.instance.Game.SetDidMeetTheKing();
        Save.instance.Game.SetDidMeetTheQueen();
        Save.instance.Game.SetDidBuildStatueOfTheGoddess();
        Save.instance.Game.SetDidBeatDarkSpirit();
        Save.instance.Game.SetDidGetGiftFromWitch();
        Save.instance.Game.SetDidGivePotionToJunkie();
        Save.instance.Game.SetNumOfTimesFamiliarPet();
        Save.instance.Game.SetDidShowCovenInvitation();
        Save.instance.Game.SetDidGiveDangerousExperimentToPotionJunkie();
        Save.instance.Game.SetDidMaximizeRelationWithGoodWitch();
        Save.instance.Game.SetDidMaximizeRelationWithBadWitch();
        Save.instance.Game.SetDidMaximizeRelationWithWildWitch();
        Save.instance.Game.SetDidMaximizeRelationWithShaman();
        Save.instance.Game.SetDidMaximizeRelationWithMystic();
        Save.instance.Game.SetDidMaximizeRelationWithLunarWitch();
        Save.instance.Game.SetDidMaximizeRelationWithSolarWitch();
        Save.instance.Game.SetDidMaximizeRelationWithBrewmistress();
        Save.instance.Game.SetDidMaximizeRelationWithRitualist();
        Save.instance.Game.SetDidMaximizeRelationWithTimekeeper();
        Save.instance.Game.SetDidMaximizeRelationWithBookwormWitch();
        Save.instance.Game.SetDidShowSupremeWitchEnding();
        Save.instance.Game.SetDidShowAllPotionsDiscoveredEnding();
        Save.instance.Game.SetDidShowAllWitchesMaxRelationEnding();
        Save.instance.Game.SetNumOfShopUpgradesUnlocked();
        Save.instance.Game.SetNumOfSanctuaryUpgradesUnlocked();
        Save.instance.Game.SetNumOfSheepsWokenUp();
    }

    /// <summary>
    /// Runs once, after the first OnEnable. A stored day of 0 starts a new game, and any other
    /// value restores the saved game over what OnEnable set. Both paths end by fading the scene
    /// transition curtain out.
    /// </summary>
    void Start()
    {
        int loadedDay = Save.instance.Game.GetCurrentDay(0);

        if (loadedDay == 0)
        {
            // Starting inventory for a new game: six ingredient ids, each with its amount.
            GameManager.Instance.AddIngredientToInventory(2001, 2);
            GameManager.Instance.AddIngredientToInventory(2013, 2);
            GameManager.Instance.AddIngredientToInventory(2012, 2);
            GameManager.Instance.AddIngredientToInventory(2002, 1);
            GameManager.Instance.AddIngredientToInventory(2022, 1);
            GameManager.Instance.AddIngredientToInventory(2016, 1);
            // Both setup panels open for a new game. While either is active, Update neither runs
            // the clock nor ends the day.
            customizationPanel.SetActive(true);
            difficultyModeSelectionPanel.SetActive(true);
            // Cancels the repeating invokes for spawning customers, random encounters and familiar
            // hunger by method name, so none of them runs while setup is open. The strings must
            // match the method names exactly; CancelInvoke with a name that has no pending invoke
            // does nothing.
            GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().CancelInvoke("SpawnCustomer");
            GameObject.Find("CustomerSlots").GetComponent<RandomEncounterManager>().CancelInvoke("InstantiateRandomEncounter");
            GameObject.Find("Familiar").GetComponent<FamiliarHunger>().CancelInvoke("GetHungry");

            // A TutorialToggle preference of 1 turns the tutorial on. OnEnable writes 0 back when
            // the tutorial ends on day 2.
            if (Save.instance.PlayerPrefs.GetInt("TutorialToggle", 0) == 1)
            {
                GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled = true;
            }
            
            // Without the tutorial, shop upgrade 5038 is placed under ACTIVE4 at once. With it,
            // OnEnable places the upgrade on day 2 when it switches the tutorial off.
            if (!GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
            {
                Instantiate(GameManager.Instance.shopUpgradePrefab, GameObject.Find("ACTIVE4").transform).GetComponent<ShopUpgradeInfo>().shopUpgrade =
                    GameManager.Instance.shopUpgrades.GetShopUpgradeById(5038);
            }
        }

        // Continuing a save: each GameManager field is overwritten with its stored value. The
        // argument to each getter is its fallback, just as the 0 passed to GetCurrentDay is what
        // makes a missing save read as a new game.
        if (loadedDay != 0)
            {
                Debug.Log("CONTINUING A SAVED GAME");
                GameManager.Instance.day = loadedDay;
                GameManager.Instance.goldAmount = Save.instance.Game.GetGoldAmount(0);
                GameManager.Instance.giftAmount = Save.instance.Game.GetGiftAmount(0);
                GameManager.Instance.reputationAmount = Save.instance.Game.GetReputationAmount(0);
                GameManager.Instance.numOfThievesHexed = Save.instance.Game.GetNumOfThievesHexed(0);
                GameManager.Instance.numOfFortunesTold = Save.instance.Game.GetNumOfFortunesTold(0);
                GameManager.Instance.numOfOrdersDelivered = Save.instance.Game.GetNumOfOrdersDelivered(0);
                GameManager.Instance.numOfCrystalsMined = Save.instance.Game.GetNumOfCrystalsMined(0);
                GameManager.Instance.numOfOdditiesFoundInTheLake = Save.instance.Game.GetNumOfOdditiesFoundInTheLake(0);
                GameManager.Instance.numOfPlantsGrown = Save.instance.Game.GetNumOfPlantsGrown(0);
                GameManager.Instance.numOfStainsCleaned = Save.instance.Game.GetNumOfStainsCleaned(0);
                GameManager.Instance.numOfFamiliarsFed = Save.instance.Game.GetNumOfFamiliarsFed(0);
                GameManager.Instance.numOfChaosRitualsPerformed = Save.instance.Game.GetNumOfChaosRitualsPerformed(0);
                GameManager.Instance.numOfBalanceRitualsPerformed = Save.instance.Game.GetNumOfBalanceRitualsPerformed(0);
                GameManager.Instance.numOfOrderRitualsPerformed = Save.instance.Game.GetNumOfOrderRitualsPerformed(0);
                GameManager.Instance.numOfOrdersAccepted = Save.instance.Game.GetNumOfOrdersAccepted(0);
                GameManager.Instance.numOfPotionsBrewed = Save.instance.Game.GetNumOfPotionsBrewed(0);
                GameManager.Instance.numOfPerfectLovePotionsBrewed = Save.instance.Game.GetNumOfPerfectLovePotionsBrewed(0);
                GameManager.Instance.numOfPerfectLuckPotionsBrewed = Save.instance.Game.GetNumOfPerfectLuckPotionsBrewed(0);
                GameManager.Instance.numOfPerfectHealthPotionsBrewed = Save.instance.Game.GetNumOfPerfectHealthPotionsBrewed(0);
                GameManager.Instance.numOfPerfectPotionsBrewed = Save.instance.Game.GetNumOfPerfectPotionsBrewed(0);
                GameManager.Instance.numOfDangerousExperimentsBrewed = Save.instance.Game.GetNumOfDangerousExperimentsBrewed(0);
                GameManager.Instance.numOfWandsCrafted = Save.instance.Game.GetNumOfWandsCrafted(0);
                GameManager.Instance.numOfCustomerItemsEnchanted = Save.instance.Game.GetNumOfCustomerItemsEnchanted(0);
                GameManager.Instance.numOfSlimeCatsRescued = Save.instance.Game.GetNumOfSlimeCatsRescued(0);
                GameManager.Instance.numOfPoisonedItemsCleaned = Save.instance.Game.GetNumOfPoisonedItemsCleaned(0);
                GameManager.Instance.numOfPoisonedItemsApplied = Save.instance.Game.GetNumOfPoisonedItemsApplied(0);
                GameManager.Instance.numOfCoinsGainedFromCustomers = Save.instance.Game.GetNumOfCoinsGainedFromCustomers(0);
                // The water bowl state falls back to an empty string and the difficulty mode to
                // "Default".
                GameManager.Instance.waterBowlState = Save.instance.Game.GetWaterBowlState(string.Empty);
                GameManager.Instance.currentDifficultyMode = Save.instance.Game.GetDifficultyMode("Default");
                GameManager.Instance.didGiveGiftToWitch = Save.instance.Game.GetDidGiveGiftToWitch(false);
                GameManager.Instance.numOfWandOrdersTakenFromCoven = Save.instance.Game.GetNumOfWandOrdersTakenFromCoven(0);
                GameManager.Instance.didUnlockCoven = Save.instance.Game.GetDidUnlockCoven(false);
                GameManager.Instance.didShowMiddlerNotification = Save.instance.Game.GetDidShowMiddlerNotification(false);
                GameManager.Instance.didShowWitchNotification = Save.instance.Game.GetDidShowWitchNotification(false);
                GameManager.Instance.didShowLordNotification = Save.instance.Game.GetDidShowLordNotification(false);
                GameManager.Instance.didShowRoyalNotification = Save.instance.Game.GetDidShowRoyalNotification(false);
                GameManager.Instance.didShowWelcomeToCovenMessage = Save.instance.Game.GetDidShowWelcomeToCovenMessage(false);
                GameManager.Instance.didShowJunkieMessage = Save.instance.Game.GetDidShowJunkieMessage(false);
                GameManager.Instance.didShowShadyMessage = Save.instance.Game.GetDidShowShadyMessage(false);
                GameManager.Instance.didShowSilhouetteMessage = Save.instance.Game.GetDidShowSilhouetteMessage(false);
                GameManager.Instance.didShowInspectorMessage = Save.instance.Game.GetDidShowInspectorMessage(false);
                GameManager.Instance.didShowSanctuaryMessage = Save.instance.Game.GetDidShowSanctuaryMessage(false);
                GameManager.Instance.didShowEnchantmentMessage = Save.instance.Game.GetDidShowEnchantmentMessage(false);
                GameManager.Instance.didShowPoisonMessage = Save.instance.Game.GetDidShowPoisonMessage(false);
                GameManager.Instance.didShowReturningCustomerMessage = Save.instance.Game.GetDidShowReturningCustomerMessage(false);
                GameManager.Instance.didShowRepLowMessage = Save.instance.Game.GetDidShowRepLowMessage(false);
                GameManager.Instance.didStartWithTutorial = Save.instance.Game.GetDidStartWithTutorial(false);
                GameManager.Instance.didDiscoverAllRecipesInDemo = Save.instance.Game.GetDidDiscoverAllRecipesInDemo(false);
                GameManager.Instance.didShowCovenUnlockedAlert = Save.instance.Game.GetDidShowCovenUnlockedAlert(false);
                GameManager.Instance.didGiveDangerousExperimentToPaladin = Save.instance.Game.GetDidGiveDangerousExperimentToPaladin(false);
                GameManager.Instance.didEnterTheCoven = Save.instance.Game.GetDidEnterTheCoven(false);
                GameManager.Instance.didMeetTheKing = Save.instance.Game.GetDidMeetTheKing(false);
                GameManager.Instance.didMeetTheQueen = Save.instance.Game.GetDidMeetTheQueen(false);
                GameManager.Instance.didBuildStatueOfTheGoddess = Save.instance.Game.GetDidBuildStatueOfTheGoddess(false);
                GameManager.Instance.didBeatDarkSpirit = Save.instance.Game.GetDidBeatDarkSpirit(false);
                GameManager.Instance.didGetGiftFromWitch = Save.instance.Game.GetDidGetGiftFromWitch(false);
                GameManager.Instance.didGivePotionToJunkie = Save.instance.Game.GetDidGivePotionToJunkie(false);
                GameManager.Instance.numOfTimesFamiliarPet = Save.instance.Game.GetNumOfTimesFamiliarPet(0);
                GameManager.Instance.didShowCovenInvitation = Save.instance.Game.GetDidShowCovenInvitation(false);
                GameManager.Instance.didGiveDangerousExperimentToPotionJunkie = Save.instance.Game.GetDidGiveDangerousExperimentToPotionJunkie(false);
                GameManager.Instance.didMaximizeRelationWithGoodWitch = Save.instance.Game.GetDidMaximizeRelationWithGoodWitch(false);
                GameManager.Instance.didMaximizeRelationWithBadWitch = Save.instance.Game.GetDidMaximizeRelationWithBadWitch(false);
                GameManager.Instance.didMaximizeRelationWithWildWitch = Save.instance.Game.GetDidMaximizeRelationWithWildWitch(false);
                GameManager.Instance.didMaximizeRelationWithShaman = Save.instance.Game.GetDidMaximizeRelationWithShaman(false);
                GameManager.Instance.didMaximizeRelationWithMystic = Save.instance.Game.GetDidMaximizeRelationWithMystic(false);
                GameManager.Instance.didMaximizeRelationWithLunarWitch = Save.instance.Game.GetDidMaximizeRelationWithLunarWitch(false);
                GameManager.Instance.didMaximizeRelationWithSolarWitch = Save.instance.Game.GetDidMaximizeRelationWithSolarWitch(false);
                GameManager.Instance.didMaximizeRelationWithBrewmistress = Save.instance.Game.GetDidMaximizeRelationWithBrewmistress(false);
                GameManager.Instance.didMaximizeRelationWithRitualist = Save.instance.Game.GetDidMaximizeRelationWithRitualist(false);
                GameManager.Instance.didMaximizeRelationWithTimekeeper = Save.instance.Game.GetDidMaximizeRelationWithTimekeeper(false);
                GameManager.Instance.didMaximizeRelationWithBookwormWitch = Save.instance.Game.GetDidMaximizeRelationWithBookwormWitch(false);
                GameManager.Instance.didShowSupremeWitchEnding = Save.instance.Game.GetDidShowSupremeWitchEnding(false);
                GameManager.Instance.didShowAllPotionsDiscoveredEnding = Save.instance.Game.GetDidShowAllPotionsDiscoveredEnding(false);
                GameManager.Instance.didShowAllWitchesMaxRelationEnding = Save.instance.Game.GetDidShowAllWitchesMaxRelationEnding(false);
                GameManager.Instance.numOfShopUpgradesUnlocked = Save.instance.Game.GetNumOfShopUpgradesUnlocked(0);
                GameManager.Instance.numOfSanctuaryUpgradesUnlocked = Save.instance.Game.GetNumOfSanctuaryUpgradesUnlocked(0);
                GameManager.Instance.numOfSheepsWokenUp = Save.instance.Game.GetNumOfSheepsWokenUp(0);


                // Count-based achievements are checked again on every load, so a threshold reached
                // in an earlier session still grants its achievement.
                if (GameManager.Instance.numOfCustomerItemsEnchanted >= 30)
                {
                    SteamAchievementManager.Instance.Achieve("Achievement25");
                }
                
                if (GameManager.Instance.numOfOdditiesFoundInTheLake >= 30)
                {
                    SteamAchievementManager.Instance.Achieve("Achievement16");
                }

                if (GameManager.Instance.numOfPoisonedItemsCleaned >= 30)
                {
                    SteamAchievementManager.Instance.Achieve("Achievement26");
                }
                
                if (GameManager.Instance.didBeatDarkSpirit)
                {
                    SteamAchievementManager.Instance.Achieve("Achievement32");
                }
                
                if (GameManager.Instance.numOfPerfectLovePotionsBrewed >= 5)
                {
                    SteamAchievementManager.Instance.Achieve("Achievement19");
                }
                
                if (GameManager.Instance.numOfPerfectLuckPotionsBrewed >= 5)
                {
                    SteamAchievementManager.Instance.Achieve("Achievement20");
                }

                if (GameManager.Instance.numOfPerfectHealthPotionsBrewed >= 5)
                {
                    SteamAchievementManager.Instance.Achieve("Achievement21");
                }
                
                // The stored frame and icon ids index the sprite arrays directly, so each must lie
                // within its array's bounds. The fallback of 0 picks the first sprite.
                shopSign.transform.Find("ShopSignFrame").GetComponent<Image>().sprite =
                    GameManager.Instance.shopSignFrameSprites[Save.instance.Game.GetShopSignFrameId(0)];
                shopSign.transform.Find("ShopSignIcon").GetComponent<Image>().sprite =
                    GameManager.Instance.shopSignIconSprites[Save.instance.Game.GetShopSignIconId(0)];

                // The familiar's look is restored by choosing a Spine skin from the stored id.
                int loadedFamiliarSpriteId = Save.instance.Game.GetFamiliarSpriteId(0);

                Skeleton loadedFamiliarSkeleton = GameObject.Find("Familiar").transform
                    .Find("SkeletonGraphic (Familiar)").GetComponent<SkeletonGraphic>()
                    .Skeleton;

                // Ids 0 to 4 map to the five named skins. Any other id leaves the skeleton's
                // current skin unchanged.
                if (loadedFamiliarSpriteId == 0)
                {
                    loadedFamiliarSkeleton.SetSkin("black");
                }
                else if (loadedFamiliarSpriteId == 1)
                {
                    loadedFamiliarSkeleton.SetSkin("calico");
                }
                else if (loadedFamiliarSpriteId == 2)
                {
                    loadedFamiliarSkeleton.SetSkin("orange");
                }
                else if (loadedFamiliarSpriteId == 3)
                {
                    loadedFamiliarSkeleton.SetSkin("tekir");
                }
                else if (loadedFamiliarSpriteId == 4)
                {
                    loadedFamiliarSkeleton.SetSkin("white");
                }

                // After SetSkin, SetSlotsToSetupPose resets the slots so the new skin's
                // attachments show. Applying the animation state again then poses the skeleton for
                // its current animation.
                loadedFamiliarSkeleton.SetSlotsToSetupPose();
                GameObject.Find("Familiar").transform.Find("SkeletonGraphic (Familiar)").GetComponent<SkeletonGraphic>()
                    .AnimationState
                    .Apply(loadedFamiliarSkeleton);
                
                // The loaded day, gold and reputation replace the values OnEnable displayed and
                // recorded moments before. The texts and the start-of-day snapshots are therefore
                // refreshed here.
                GameManager.Instance.UpdateDayInfoText();
                GameManager.Instance.UpdateGoldAmountText();
                GameManager.Instance.UpdateReputationAmountText();
                
                GameManager.Instance.goldAmountAtTheStartOfTheDay = GameManager.Instance.goldAmount;
                GameManager.Instance.reputationAmountAtTheStartOfTheDay = GameManager.Instance.reputationAmount;

                // unlockedPotions is emptied, then refilled from the stored list in its saved
                // order. The stored list is fetched afresh for each bound check and element.
                GameManager.Instance.unlockedPotions.Clear();
                for (int i = 0; i < Save.instance.Game.GetUnlockedPotions(new List<string>()).Count; i++)
                {
                    GameManager.Instance.unlockedPotions.Add(Save.instance.Game.GetUnlockedPotions(new List<string>())[i]);
                }

                // Achievement23 is granted when the unlocked count reaches the number of recipes
                // of type Potion.
                if (GameManager.Instance.unlockedPotions.Count >= GameManager.Instance.recipes.GetRecipesByType("Potion").Count())
                {
                    SteamAchievementManager.Instance.Achieve("Achievement23");
                }

                // Ingredient ids and amounts are two parallel stored lists read with the same
                // index i, so the amounts list must be at least as long as the ids list. Each item
                // starts fully transparent and fades in to full opacity over 0.5 s with a cubic
                // ease-in.
                for (int i = 0; i < Save.instance.Game.GetIngredientsInInventory(new List<int>()).Count; i++)
                {
                    Ingredient ingredientInInventory =
                        GameManager.Instance.ingredients.GetIngredientById(Save.instance.Game.GetIngredientsInInventory(new List<int>())[i]);
                    GameObject inventoryIngredient = Instantiate(GameManager.Instance.ingredientPrefab, GameManager.Instance.inventoryContent);
                    inventoryIngredient.GetComponent<IngredientInfo>().ingredient = ingredientInInventory;
                    // The instance is tracked in ingredientsInInventory as well as parented to the
                    // inventory content, so later inventory code finds it in the list.
                    GameManager.Instance.ingredientsInInventory.Add(inventoryIngredient);
                    inventoryIngredient.GetComponent<IngredientInfo>().ingredientAmount = Save.instance.Game.GetIngredientAmounts(new List<int>())[i];
                    inventoryIngredient.GetComponent<IngredientInfo>().UpdateIngredientAmountText();
                    inventoryIngredient.transform.SetParent(GameManager.Instance.inventoryContent);
                    inventoryIngredient.GetComponent<CanvasGroup>().alpha = 0;
                    inventoryIngredient.GetComponent<IngredientInfo>().ingredient = ingredientInInventory;
                    LeanTween.alphaCanvas(inventoryIngredient.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
                }
                
                // A stored order id of 0 stands for a Dangerous Experiment. It is rebuilt from its
                // own prefab as ready, and none of the other per-order fields are read for it. Any
                // other id is a recipe order whose fields come from the parallel order lists at
                // the same index i.
                for (int i = 0; i < Save.instance.Game.GetOrdersInInventory(new List<int>()).Count; i++)
                {
                    if (Save.instance.Game.GetOrdersInInventory(new List<int>())[i] !=  0)
                    {
                    Recipe orderInInventory =
                        GameManager.Instance.recipes.GetRecipeById(Save.instance.Game.GetOrdersInInventory(new List<int>())[i]);
                    GameObject orderInstance = Instantiate(GameManager.Instance.recipePrefab, GameManager.Instance.ordersContent);
                    orderInstance.GetComponent<RecipeInfo>().recipe = orderInInventory;
                    // Added to activeOrders so the next OnEnable lowers its days left and the
                    // day-end logic sees it.
                    GameManager.Instance.activeOrders.Add(orderInstance);
                    orderInstance.GetComponent<RecipeInfo>().orderedBy = Save.instance.Game.GetOrdersInInventoryOrderedByInfo(new List<string>())[i];
                    orderInstance.GetComponent<RecipeInfo>().isReady = Save.instance.Game.GetOrdersInInventoryReadyStatus(new List<bool>())[i];
                    
                    orderInstance.GetComponent<RecipeInfo>().isCovenOrder = Save.instance.Game.GetOrdersInInventoryIsCovenOrderInfo(new List<bool>())[i];
                    orderInstance.GetComponent<RecipeInfo>().starRating = Save.instance.Game.GetOrdersInInventoryStarRatingInfo(new List<float>())[i];
                    orderInstance.GetComponent<RecipeInfo>().daysLeft = Save.instance.Game.GetOrdersInInventoryDaysLeftInfo(new List<int>())[i];
                    orderInstance.GetComponent<RecipeInfo>().goldOffered = Save.instance.Game.GetOrdersInInventoryGoldOfferedInfo(new List<int>())[i];
                    orderInstance.GetComponent<RecipeInfo>().customerItemId = Save.instance.Game.GetOrdersInInventoryCustomerItemIdInfo(new List<int>())[i];
                    orderInstance.transform.SetParent(GameManager.Instance.ordersContent);
                    orderInstance.GetComponent<RecipeInfo>().uniqueOrderId = Save.instance.Game.GetOrdersInInventoryUniqueOrderIdInfo(new List<int>())[i];
                    orderInstance.transform.SetParent(GameManager.Instance.ordersContent);
                    orderInstance.GetComponent<CanvasGroup>().alpha = 0;
                    orderInstance.GetComponent<RecipeInfo>().recipe = orderInInventory;
                    
                    
                    // On load, an order shows the expired marker when its days left are 0 and its
                    // orderedBy is not empty.
                    if (orderInstance.GetComponent<RecipeInfo>().daysLeft == 0 && orderInstance.GetComponent<RecipeInfo>().orderedBy != string.Empty)
                    {
                        orderInstance.transform.Find("ExpiredIndicator").gameObject.SetActive(true);
                    }

                    LeanTween.alphaCanvas(orderInstance.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
                    }
                    else
                    {
                        // The Dangerous Experiment instance joins activeOrders and fades in just
                        // as a recipe order does.
                        var dangerousExperimentOrderInstance = Instantiate(GameManager.Instance.dangerousExperimentPrefab,
                            GameManager.Instance.ordersContent);
                        GameManager.Instance.activeOrders.Add(dangerousExperimentOrderInstance);
                        dangerousExperimentOrderInstance.GetComponent<RecipeInfo>().isReady = true;
                        dangerousExperimentOrderInstance.transform.SetParent(GameManager.Instance.ordersContent);
                        dangerousExperimentOrderInstance.GetComponent<CanvasGroup>().alpha = 0;
                        LeanTween.alphaCanvas(dangerousExperimentOrderInstance.GetComponent<CanvasGroup>(), 1, 0.5f)
                            .setEaseInCubic();
                    }
                }
                
                // Shop upgrades are stored by spot: entry i belongs to shopUpgradeSpots[i], and 0
                // means the spot is empty. The stored list must therefore be no longer than the
                // spot list. Ordinary upgrades get a new prefab instance in the spot.
                for (int i = 0; i < Save.instance.Game.GetShopUpgrades(new List<int>()).Count; i++)
                {
                    if (Save.instance.Game.GetShopUpgrades(new List<int>())[i] != 0)
                    {
                        if (!GameManager.Instance.shopUpgrades.GetShopUpgradeById(Save.instance.Game.GetShopUpgrades(new List<int>())[i])
                                .SpriteSwappable)
                        {
                            ShopUpgrade shopUpgradeInInventory =
                                GameManager.Instance.shopUpgrades.GetShopUpgradeById(Save.instance.Game.GetShopUpgrades(new List<int>())[i]);
                            GameObject shopUpgradeInstance = Instantiate(GameManager.Instance.shopUpgradePrefab,
                                GameManager.Instance.shopUpgradeSpots[i].transform);
                            shopUpgradeInstance.GetComponent<ShopUpgradeInfo>().shopUpgrade = shopUpgradeInInventory;
                            shopUpgradeInstance.transform.SetParent(GameManager.Instance.shopUpgradeSpots[i].transform);
                            shopUpgradeInstance.GetComponent<ShopUpgradeInfo>().shopUpgrade = shopUpgradeInInventory;
                        }
                        else
                        {
                            // A sprite-swappable upgrade reuses the object already at child 0 of
                            // its spot. Only its data, id, in-use check and sprite are set.
                            ShopUpgrade loadedUpgrade =
                                GameManager.Instance.shopUpgrades.GetShopUpgradeById(Save.instance.Game.GetShopUpgrades(new List<int>())[i]);
                            GameManager.Instance.shopUpgradeSpots[i].transform.GetChild(0).GetComponent<ShopUpgradeInfo>().shopUpgrade =
                                loadedUpgrade;
                            GameManager.Instance.shopUpgradeSpots[i].transform.GetChild(0).GetComponent<ShopUpgradeInfo>().id = loadedUpgrade.Id;
                            GameManager.Instance.shopUpgradeSpots[i].transform.GetChild(0).GetComponent<ShopUpgradeInfo>()
                                .AssignIsUsedCheckVariable();
                            // The sprite is the first entry of upgradeSprites whose name equals
                            // the upgrade's Name. With no match, FirstOrDefault gives null.
                            GameManager.Instance.shopUpgradeSpots[i].transform.GetChild(0).GetComponent<Image>().sprite =
                                GameManager.Instance.shopUpgradeSpots[i].transform.GetChild(0)
                                    .GetComponent<ShopUpgradeInfo>().upgradeSprites
                                    .Where(sprite => sprite.name == loadedUpgrade.Name).FirstOrDefault();
                        }
                    }
                }

                // Basket and pitchfork upgrades follow the same scheme: entry i belongs to spot i,
                // and 0 means none.
                for (int i = 0; i < Save.instance.Game.GetBasketAndPitchforkUpgrades(new List<int>()).Count; i++)
                {
                    if (Save.instance.Game.GetBasketAndPitchforkUpgrades(new List<int>())[i] != 0)
                    {
                        SanctuaryUpgrade sanctuaryUpgradeInInventory =
                            GameManager.Instance.sanctuaryUpgrades.GetSanctuaryUpgradeById(
                                Save.instance.Game.GetBasketAndPitchforkUpgrades(new List<int>())[i]);
                        GameObject sanctuaryUpgradeInstance = Instantiate(GameManager.Instance.sanctuaryUpgradePrefab,
                            GameManager.Instance.basketAndPitchforkUpgradeSpots[i].transform);
                        // Reaching the new instance as child 0 works only while the spot had no
                        // children before it was created.
                        GameManager.Instance.basketAndPitchforkUpgradeSpots[i].transform.GetChild(0)
                            .GetComponent<SanctuaryUpgradeInfo>().sanctuaryUpgrade = sanctuaryUpgradeInInventory;
                    }
                }
                
                // Sanctuary upgrades are not instantiated here. The stored upgrade is handed to
                // the placer at the same index.
                for (int i = 0; i < Save.instance.Game.GetSanctuaryUpgrades(new List<int>()).Count; i++)
                {
                    if (Save.instance.Game.GetSanctuaryUpgrades(new List<int>())[i] != 0)
                    {
                        SanctuaryUpgrade sanctuaryUpgradeInInventory =
                            GameManager.Instance.sanctuaryUpgrades.GetSanctuaryUpgradeById(Save.instance.Game.GetSanctuaryUpgrades(new List<int>())[i]);
                        GameManager.Instance.sanctuaryUpgradePlacers[i].GetComponent<SanctuaryUpgradePlacer>()
                            .sanctuaryUpgrade = sanctuaryUpgradeInInventory;
                    }
                }

                // The four farming lists are rebuilt from the save, replacing what
                // PopulateFarmingPatchInfoLists produced in OnEnable. They are then pushed into
                // the patches by index. Each list needs at least one entry per farming patch, or
                // the indexing below throws.
                GameManager.Instance.farmingManager.plantedSeedIds.Clear();
                for (int i = 0; i < Save.instance.Game.GetPlantedSeedIds(new List<int>()).Count; i++)
                {
                    GameManager.Instance.farmingManager.plantedSeedIds.Add(Save.instance.Game.GetPlantedSeedIds(new List<int>())[i]);
                }

                GameManager.Instance.farmingManager.daysLeftToBloom.Clear();
                for (int i = 0; i < Save.instance.Game.GetDaysLeftToBloomInfo(new List<int>()).Count; i++)
                {
                    GameManager.Instance.farmingManager.daysLeftToBloom.Add(Save.instance.Game.GetDaysLeftToBloomInfo(new List<int>())[i]);
                }

                GameManager.Instance.farmingManager.isWatered.Clear();
                for (int i = 0; i < Save.instance.Game.GetIsWateredInfo(new List<bool>()).Count; i++)
                {
                    GameManager.Instance.farmingManager.isWatered.Add(Save.instance.Game.GetIsWateredInfo(new List<bool>())[i]);
                }

                GameManager.Instance.farmingManager.isLocked.Clear();
                for (int i = 0; i < Save.instance.Game.GetIsFarmingPatchLockedInfo(new List<bool>()).Count; i++)
                {
                    GameManager.Instance.farmingManager.isLocked.Add(Save.instance.Game.GetIsFarmingPatchLockedInfo(new List<bool>())[i]);
                }

                // Copies the rebuilt lists into the patch components, so the FarmingManager lists
                // and the patches agree after loading.
                for (int i = 0; i < GameManager.Instance.farmingManager.farmingPatches.Count; i++)
                {
                    GameManager.Instance.farmingManager.farmingPatches[i].GetComponent<FarmingPatch>().plantedSeedId = GameManager.Instance.farmingManager.plantedSeedIds[i];
                    GameManager.Instance.farmingManager.farmingPatches[i].GetComponent<FarmingPatch>().daysLeftToBloom = GameManager.Instance.farmingManager.daysLeftToBloom[i];
                    GameManager.Instance.farmingManager.farmingPatches[i].GetComponent<FarmingPatch>().isWatered = GameManager.Instance.farmingManager.isWatered[i];
                    GameManager.Instance.farmingManager.farmingPatches[i].GetComponent<FarmingPatch>().isLocked = GameManager.Instance.farmingManager.isLocked[i];
                }

                // The unlocked upgrade ids are copied from the save, replacing the current list.
                GameManager.Instance.unlockedUpgrades.Clear();
                for (int i = 0; i < Save.instance.Game.GetUnlockedUpgrades(new List<int>()).Count; i++)
                {
                    GameManager.Instance.unlockedUpgrades.Add(Save.instance.Game.GetUnlockedUpgrades(new List<int>())[i]);
                }

                // Both counts are recomputed from the unlocked upgrade ids, overwriting the stored
                // values read earlier. An id whose decimal text starts with 50, such as 5038,
                // counts as a shop upgrade; one starting with 51 counts as a sanctuary upgrade.
                GameManager.Instance.numOfShopUpgradesUnlocked = GameManager.Instance.unlockedUpgrades
                    .Where(upgrade => upgrade.ToString().StartsWith("50")).Count();
                GameManager.Instance.numOfSanctuaryUpgradesUnlocked = GameManager.Instance.unlockedUpgrades
                    .Where(upgrade => upgrade.ToString().StartsWith("51")).Count();

                if (GameManager.Instance.numOfShopUpgradesUnlocked >= 28)
                {
                    SteamAchievementManager.Instance.Achieve("Achievement6");
                }

                if (GameManager.Instance.numOfSanctuaryUpgradesUnlocked >= 27)
                {
                    SteamAchievementManager.Instance.Achieve("Achievement5");
                }

                // Loading the junkie state here lets the next OnEnable continue counting the
                // absence from the saved values.
                GameManager.Instance.isPotionJunkieMissing = Save.instance.Game.GetIsPotionJunkieMissing(false);

                GameManager.Instance.howLongWillThePotionJunkieBeMissing = Save.instance.Game.GetHowLongWillThePotionJunkieBeMissing(0);

                GameManager.Instance.daysPassedSincePotionJunkieWentMissing = Save.instance.Game.GetDaysPassedSincePotionJunkieWentMissing(0);

                // Stored levels carry no keys. Value i goes to the i-th key of
                // witchFamiliarityLevels in the dictionary's enumeration order, so that order must
                // match the one used when saving. More stored values than keys would make the Keys
                // index throw.
                for (int i = 0; i < Save.instance.Game.GetWitchFamiliarityLevels(new List<int>()).Count; i++)
                {
                    GameManager.Instance.witchFamiliarityLevels[GameManager.Instance.witchFamiliarityLevels.Keys.ToList()[i]] = Save.instance.Game.GetWitchFamiliarityLevels(new List<int>())[i];
                }
                
                // The total familiarity level is loaded as stored, not summed from the per-witch
                // levels.
                GameManager.Instance.totalFamiliarityLevel = Save.instance.Game.GetTotalFamiliarityLevel(0);

                // Each witch id from 1002 to 1012 that has reached level 12 sets its maximized
                // flag and grants its achievement, even if the stored flag read earlier was false.
                // The indexer throws if any of these keys is missing from the dictionary.
                if (GameManager.Instance.witchFamiliarityLevels[1002] >= 12)
                {
                    GameManager.Instance.didMaximizeRelationWithGoodWitch = true;
                    SteamAchievementManager.Instance.Achieve("Achievement37");
                }
                
                if (GameManager.Instance.witchFamiliarityLevels[1003] >= 12)
                {
                    GameManager.Instance.didMaximizeRelationWithBadWitch = true;
                    SteamAchievementManager.Instance.Achieve("Achievement38");
                }
                
                if (GameManager.Instance.witchFamiliarityLevels[1004] >= 12)
                {
                    GameManager.Instance.didMaximizeRelationWithWildWitch = true;
                    SteamAchievementManager.Instance.Achieve("Achievement39");
                }
                
                if (GameManager.Instance.witchFamiliarityLevels[1005] >= 12)
                {
                    GameManager.Instance.didMaximizeRelationWithShaman = true;
                    SteamAchievementManager.Instance.Achieve("Achievement40");
                }
                
                if (GameManager.Instance.witchFamiliarityLevels[1006] >= 12)
                {
                    GameManager.Instance.didMaximizeRelationWithMystic = true;
                    SteamAchievementManager.Instance.Achieve("Achievement41");
                }
                
                if (GameManager.Instance.witchFamiliarityLevels[1007] >= 12)
                {
                    GameManager.Instance.didMaximizeRelationWithLunarWitch = true;
                    SteamAchievementManager.Instance.Achieve("Achievement42");
                }
                
                if (GameManager.Instance.witchFamiliarityLevels[1008] >= 12)
                {
                    GameManager.Instance.didMaximizeRelationWithSolarWitch = true;
                    SteamAchievementManager.Instance.Achieve("Achievement43");
                }
                
                if (GameManager.Instance.witchFamiliarityLevels[1009] >= 12)
                {
                    GameManager.Instance.didMaximizeRelationWithBrewmistress = true;
                    SteamAchievementManager.Instance.Achieve("Achievement44");
                }
                
                if (GameManager.Instance.witchFamiliarityLevels[1010] >= 12)
                {
                    GameManager.Instance.didMaximizeRelationWithRitualist = true;
                    SteamAchievementManager.Instance.Achieve("Achievement45");
                }
                
                if (GameManager.Instance.witchFamiliarityLevels[1011] >= 12)
                {
                    GameManager.Instance.didMaximizeRelationWithTimekeeper = true;
                    SteamAchievementManager.Instance.Achieve("Achievement46");
                }
                
                if (GameManager.Instance.witchFamiliarityLevels[1012] >= 12)
                {
                    GameManager.Instance.didMaximizeRelationWithBookwormWitch = true;
                    SteamAchievementManager.Instance.Achieve("Achievement47");
                }

                // Reputation of 1000 or more grants Achievement49 on load.
                if (GameManager.Instance.reputationAmount >= 1000)
                {
                    SteamAchievementManager.Instance.Achieve("Achievement49");
                }
                
                // Achievement50 needs every witch in the dictionary at level 12 or more.
                if (GameManager.Instance.witchFamiliarityLevels.All(witch => witch.Value >= 12))
                {
                    SteamAchievementManager.Instance.Achieve("Achievement50");
                }
                
                // Unlockables, wands and completed quests are each emptied and refilled from the
                // save in stored order.
                UnlockablesManager.Instance.unlockedUnlockables.Clear();
                for (int i = 0; i < Save.instance.Game.GetUnlockedUnlockables(new List<int>()).Count; i++)
                {
                    UnlockablesManager.Instance.unlockedUnlockables.Add(Save.instance.Game.GetUnlockedUnlockables(new List<int>())[i]);
                }
                
                GameManager.Instance.unlockedWands.Clear();
                for (int i = 0; i < Save.instance.Game.GetUnlockedWands(new List<string>()).Count; i++)
                {
                    GameManager.Instance.unlockedWands.Add(Save.instance.Game.GetUnlockedWands(new List<string>())[i]);
                }
                
                GameManager.Instance.completedQuests.Clear();
                for (int i = 0; i < Save.instance.Game.GetCompletedQuests(new List<int>()).Count; i++)
                {
                    GameManager.Instance.completedQuests.Add(Save.instance.Game.GetCompletedQuests(new List<int>())[i]);
                }
                
                // In the demo, witches not marked AvailableInDemo are skipped entirely. The ids
                // 1002 to 1012 also add a name string to unlockedWitchesAtCovenNames; any other id
                // joins the id list without a name.
                GameManager.Instance.unlockedWitchesAtCoven.Clear();
                for (int i = 0; i < Save.instance.Game.GetUnlockedWitchesAtCoven(new List<int>()).Count; i++)
                {
                    if (DemoManager.instance.IsDemo() && !GameManager.Instance.witches.GetWitchById(Save.instance.Game.GetUnlockedWitchesAtCoven(new List<int>())[i]).AvailableInDemo)
                    {
                        continue;
                    }
                    
                    GameManager.Instance.unlockedWitchesAtCoven.Add(Save.instance.Game.GetUnlockedWitchesAtCoven(new List<int>())[i]);

                    if (Save.instance.Game.GetUnlockedWitchesAtCoven(new List<int>())[i] == 1002)
                    {
                        GameManager.Instance.unlockedWitchesAtCovenNames.Add("good_witch");
                    }

                    if (Save.instance.Game.GetUnlockedWitchesAtCoven(new List<int>())[i] == 1003)
                    {
                        GameManager.Instance.unlockedWitchesAtCovenNames.Add("bad_witch");
                    }
                    
                    if (Save.instance.Game.GetUnlockedWitchesAtCoven(new List<int>())[i] == 1004)
                    {
                        GameManager.Instance.unlockedWitchesAtCovenNames.Add("wild_witch");
                    }
                    
                    if (Save.instance.Game.GetUnlockedWitchesAtCoven(new List<int>())[i] == 1005)
                    {
                        GameManager.Instance.unlockedWitchesAtCovenNames.Add("shaman");
                    }
                    
                    if (Save.instance.Game.GetUnlockedWitchesAtCoven(new List<int>())[i] == 1006)
                    {
                        GameManager.Instance.unlockedWitchesAtCovenNames.Add("mystic");
                    }
                    
                    if (Save.instance.Game.GetUnlockedWitchesAtCoven(new List<int>())[i] == 1007)
                    {
                        GameManager.Instance.unlockedWitchesAtCovenNames.Add("lunar_witch");
                    }
                    
                    if (Save.instance.Game.GetUnlockedWitchesAtCoven(new List<int>())[i] == 1008)
                    {
                        GameManager.Instance.unlockedWitchesAtCovenNames.Add("solar_witch");
                    }
                    
                    if (Save.instance.Game.GetUnlockedWitchesAtCoven(new List<int>())[i] == 1009)
                    {
                        GameManager.Instance.unlockedWitchesAtCovenNames.Add("brewmistress");
                    }
                    
                    if (Save.instance.Game.GetUnlockedWitchesAtCoven(new List<int>())[i] == 1010)
                    {
                        GameManager.Instance.unlockedWitchesAtCovenNames.Add("ritualist");
                    }
                    
                    if (Save.instance.Game.GetUnlockedWitchesAtCoven(new List<int>())[i] == 1011)
                    {
                        GameManager.Instance.unlockedWitchesAtCovenNames.Add("timekeeper");
                    }
                    
                    if (Save.instance.Game.GetUnlockedWitchesAtCoven(new List<int>())[i] == 1012)
                    {
                        GameManager.Instance.unlockedWitchesAtCovenNames.Add("bookworm_witch");
                    }
                }
                
                // Chat progresses and completion info use the same positional mapping onto
                // dictionary keys as the familiarity levels.
                for (int i = 0; i < Save.instance.Game.GetWitchChatProgresses(new List<int>()).Count; i++)
                {
                    GameManager.Instance.witchChatProgresses[GameManager.Instance.witchChatProgresses.Keys.ToList()[i]] = Save.instance.Game.GetWitchChatProgresses(new List<int>())[i];
                }
                
                for (int i = 0; i < Save.instance.Game.GetWitchCompletionInfoList(new List<bool>()).Count; i++)
                {
                    GameManager.Instance.witchCompletionInfoList[GameManager.Instance.witchCompletionInfoList.Keys.ToList()[i]] = Save.instance.Game.GetWitchCompletionInfoList(new List<bool>())[i];
                }
                
                // OnEnable ran its day-2 tutorial check before the saved day was loaded. This
                // gives upgrade 5038 to a tutorial game resumed on day 2.
                if (GameManager.Instance.didStartWithTutorial && GameManager.Instance.day == 2)
                {
                    Instantiate(GameManager.Instance.shopUpgradePrefab, GameObject.Find("ACTIVE4").transform).GetComponent<ShopUpgradeInfo>().shopUpgrade =
                        GameManager.Instance.shopUpgrades.GetShopUpgradeById(5038);
                }
            }
        
        
        // On both paths the curtain is set fully opaque and then faded to transparent over 0.5 s.
        GameManager.Instance.sceneTransitionCurtain.GetComponent<CanvasGroup>().alpha = 1;
        LeanTween.alphaCanvas(GameManager.Instance.sceneTransitionCurtain.GetComponent<CanvasGroup>(), 0, 0.5f);
    }

    /// <summary>
    /// Each frame counts the clock down, disables the spawners when it runs out, and ends the day
    /// once no customers remain. In every case it finishes by writing the clock text.
    /// </summary>
    void Update()
    {

        // The clock runs only while nothing pauses it: no tutorial, no dialogue box, no setup
        // panel. While it is paused with time left, control falls through to the last-customer
        // branch below, so an empty shop can still end the tutorial's day, whose clock never runs.
        if (remainingTime > 0 && !GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled && !GameManager.Instance.isDisplayingDialogueBox && !difficultyModeSelectionPanel.activeInHierarchy && !customizationPanel.activeInHierarchy)
        {
            // On the last frame the value can dip below 0. The next frame's branch clamps it.
            remainingTime -= Time.deltaTime;
        }
        
        else if (remainingTime < 0)
        {
            // Once the clock overshoots, it is clamped to 0 and the spawners are disabled in that
            // frame. From the following frame remainingTime is 0, so control reaches the
            // last-customer check.
            remainingTime = 0;
            
            GameManager.Instance.DisableSpawners();
        }
        
        else if (!didLastCustomerLeave)
        {
            // The day only ends when all three customer slots are empty at the same time. The
            // literal 3 has to match the number of slots in CustomerSpawner.customerSlots; with
            // more slots this never fires, and with fewer it fires too early. It also waits until
            // the difficulty and customization panels and any dialogue box are closed, so a fresh
            // game does not end while setup is still open, nor a day with time left.
            if (GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().customerSlots.Where(
                slot => slot.childCount == 0).ToList().Count == 3 && !difficultyModeSelectionPanel.activeInHierarchy && !customizationPanel.activeInHierarchy && !GameManager.Instance.isDisplayingDialogueBox)
            {
                // Reached once per day, because didLastCustomerLeave is set below and only
                // OnEnable clears it.
                Debug.Log("Last Customer Left");

                // Outside the tutorial, a new day-end panel is instantiated under Shop and its
                // CanvasGroup faded to full opacity over 0.25 s. In the tutorial no panel appears.
                if (!GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
                {
                    LeanTween.alphaCanvas(Instantiate(GameManager.Instance.dayEndPanel, GameObject.Find("Shop").transform)
                        .GetComponent<CanvasGroup>(),
                        1, 0.25f);
                }


                didLastCustomerLeave = true;

                // On day 7 of the demo a wishlist panel is added as well, whether or not the
                // tutorial is running.
                if (GameManager.Instance.day == 7 && DemoManager.instance.IsDemo())
                {
                    Instantiate(GameManager.Instance.day7WishlistPanel, GameObject.Find("Shop").transform);
                }

                // Outside the tutorial, the bell plays, the navigation buttons come back, the sign
                // becomes clickable and the timer hides until OnEnable on a later day shows it
                // again.
                if (!GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
                {
                    GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Bell").GetComponent<AudioSource>()
                ); // Plays the bell 

                    sceneTransitionButton.SetActive(true);
                    mapButton.SetActive(true);
                    buildButton.SetActive(true);
                    shopSignButton.interactable = true;

                    timerText.gameObject.SetActive(false);
                }

                // From here on the clean-up runs whether or not the tutorial is active, starting
                // with the lists about the current customers.
                GameManager.Instance.currentlyAskedOrders.Clear();
                GameManager.Instance.currentCustomerSprites.Clear();
                GameManager.Instance.currentCustomerSpriteNames.Clear();

                // GameObject.Find only finds active objects. The orders in the chest are therefore
                // faded out only when the order selection panel is open.
                if (GameObject.Find("OrderSelectionPanel") != null)
                {
                    foreach (GameObject order in GameObject.Find("OrderSelectionPanel")
                                 .GetComponent<OrderSelectionPanel>().currentOrdersInChest)
                    {
                        GameObject.Find("OrderSelectionPanel").GetComponent<OrderSelectionPanel>()
                            .FadeOutCurrentOrder(order);
                    }
                }

                // Only the first object found under that clone name is faded and destroyed.
                if (GameObject.Find("WanderingFairy(Clone)") != null)
                {
                    GameObject.Find("WanderingFairy(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                }

                // Upgrades with a running cooldown or effect countdown have their coroutines
                // stopped, both timers zeroed and both indicators hidden, so none of them carries
                // over to the next day. Every object tagged ShopUpgrade needs CooldownIndicator
                // and EffectCountdownIndicator children, or Find returns null and this throws.
                foreach (GameObject upgrade in GameObject.FindGameObjectsWithTag("ShopUpgrade"))
                {
                    if (upgrade.transform.Find("CooldownIndicator").gameObject.activeInHierarchy ||
                        upgrade.transform.Find("EffectCountdownIndicator").gameObject.activeInHierarchy)
                    {
                        upgrade.GetComponent<ShopUpgradeInfo>().StopAllCoroutines();
                        upgrade.GetComponent<ShopUpgradeInfo>().cooldownIndicator.transform.GetChild(0)
                            .GetComponent<CooldownTimer>().cooldown = 0;
                        upgrade.GetComponent<ShopUpgradeInfo>().cooldownIndicator.transform.GetChild(0)
                            .GetComponent<CooldownTimer>().cooldownTimer = 0;
                        upgrade.GetComponent<ShopUpgradeInfo>().effectCountdownIndicator.transform.GetChild(0)
                            .GetComponent<CooldownTimer>().cooldown = 0;
                        upgrade.GetComponent<ShopUpgradeInfo>().effectCountdownIndicator.transform.GetChild(0)
                            .GetComponent<CooldownTimer>().cooldownTimer = 0;
                        upgrade.GetComponent<ShopUpgradeInfo>().cooldownIndicator.SetActive(false);
                        upgrade.GetComponent<ShopUpgradeInfo>().effectCountdownIndicator.SetActive(false);
                    }
                }
                
                // The wand's UI effect and its tweener are switched off together when the day
                // ends.
                if (GameObject.Find("Wand").GetComponent<UIEffect>().enabled)
                {
                    GameObject.Find("Wand").GetComponent<UIEffect>().enabled = false;
                    GameObject.Find("Wand").GetComponent<UIEffectTweener>().enabled = false;
                }
            }
        }

        // Whole minutes and whole seconds are each rounded down. For example, 125.7 s gives 2 and
        // 5, shown as 02:05, and a clock at 0 shows 00:00.
        var minutes = Mathf.FloorToInt(remainingTime / 60f);
        var seconds = Mathf.FloorToInt(remainingTime % 60f);
        

        // The {0:00} format pads to at least two digits. Any minute value of 100 or more still
        // prints in full.
        timerText.text = string.Format("{0:00}:{1:00}", minutes, seconds);
    }
}
