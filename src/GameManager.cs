/*
 * Holds the game's shared run state on one scene object reached through the static Instance, and
 * keeps the on-screen gold, reputation, gift and day labels in step with it. Each counter refresh
 * finds its label by scene name, floors a negative total at zero, may spawn a floating plus or
 * minus indicator, and then has any merchants recheck what the player can afford. Reputation
 * refreshes also unlock coven witches at fixed thresholds through UnlockWitchAtCoven. The
 * no-argument reputation refresh also starts the game-over sequence at zero, which calls
 * DisableSpawners. Inventory entries are created or topped up one call at a time or in batches
 * through ingredientsBuffer, and Update maps keys to the inventory drawer, build mode and direct
 * state edits.
 */
using Coffee.UIEffects;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using AYellowpaper.SerializedCollections;
using NaughtyAttributes;
using TMPro;
using UnityEngine.U2D;


/// <summary>
/// Only one instance per scene is expected, because each instance's Awake overwrites the static
/// Instance.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake. The methods below use both Instance.x and plain x, which reach the same
    /// object only while a single GameManager exists.
    /// </summary>
    public static GameManager Instance;

    /// <summary>
    /// Taken from the same GameObject in Awake. UpdateDayInfoText needs it to pick the language
    /// field, so this component must sit next to GameManager.
    /// </summary>
    public LocalizationSuffixManager localizationSuffixManager;

    public GameObject supremeWitchEndingPanel;
    public GameObject allPotionsDiscoveredEndingPanel;
    public GameObject allWitchesMaxRelationEndingPanel;

    public bool didShowSupremeWitchEnding;
    public bool didShowAllPotionsDiscoveredEnding;
    public bool didShowAllWitchesMaxRelationEnding;

    public Sprite chiselCursorImage;
    public Sprite defaultNormalCursorImage;
    public Sprite defaultHoldingCursorImage;

    public List<AudioSource> witchHelloSounds = new List<AudioSource>();
    public List<AudioSource> witchGiftSounds = new List<AudioSource>();
    public List<AudioSource> witchLoveSounds = new List<AudioSource>();
    public List<AudioSource> witchPositiveSounds = new List<AudioSource>();
    public List<AudioSource> witchNegativeSounds = new List<AudioSource>();

    public List<Sprite> tutorialWitchSprites = new List<Sprite>();

    public List<GameObject> stationUnlockablesOnTable = new List<GameObject>();
    public List<GameObject> sanctuaryUpgradePlacers = new List<GameObject>();

    public List<GameObject> ordersTakenToday = new List<GameObject>();
    public List<int> recipesDiscoveredToday = new List<int>();
    public List<GameObject> ordersCraftedToday = new List<GameObject>();
    public List<GameObject> ordersExpiredToday = new List<GameObject>();
    public List<GameObject> ordersLeft = new List<GameObject>();

    public int sleepingSheepWakeUpProbability = 35;

    public List<Sprite> shopSignFrameSprites = new List<Sprite>();
    public List<Sprite> familiarSprites = new List<Sprite>();
    public List<Sprite> shopSignFrameSpritesInShop = new List<Sprite>();
    public List<Sprite> shopSignIconSprites = new List<Sprite>();
    public List<Sprite> shopSignIconSpritesInShop = new List<Sprite>();

    public GameObject dayEndPanel;
    public GameObject craftsReportPanel;

    public GameObject potionJunkieReminderPrefab;

    public GameObject covenInvitationPrefab;

    public List<SkeletonDataAsset> shopUpgradeAnimationSkeletons = new List<SkeletonDataAsset>();
    public List<SkeletonDataAsset> sanctuaryUpgradeAnimations = new List<SkeletonDataAsset>();

    public bool didShowCovenInvitation = false;

    public bool didGiveDangerousExperimentToPotionJunkie = false;

    public bool didMaximizeRelationWithGoodWitch = false;
    public bool didMaximizeRelationWithBadWitch = false;
    public bool didMaximizeRelationWithWildWitch = false;
    public bool didMaximizeRelationWithShaman = false;
    public bool didMaximizeRelationWithMystic = false;
    public bool didMaximizeRelationWithLunarWitch = false;
    public bool didMaximizeRelationWithSolarWitch = false;
    public bool didMaximizeRelationWithBrewmistress = false;
    public bool didMaximizeRelationWithRitualist = false;
    public bool didMaximizeRelationWithTimekeeper = false;
    public bool didMaximizeRelationWithBookwormWitch = false;

    public int stationCheatCounter = 0;
    public string currentAltarIngredientSelectionPanelTab;

    public GameObject basketSpot;
    public GameObject lanternSpot;

    public bool didGiveDangerousExperimentToPaladin = false;
    public bool didEnterTheCoven = false;
    public bool didMeetTheKing = false;
    public bool didMeetTheQueen = false;
    public bool didBuildStatueOfTheGoddess = false;
    public bool didBeatDarkSpirit = false;
    public bool didGetGiftFromWitch = false;

    public bool didGivePotionToJunkie = false;

    public int numOfTimesFamiliarPet = 0;

    public int goldAmountAtTheStartOfTheDay = 0;
    public int reputationAmountAtTheStartOfTheDay = 0;

    /// <summary>
    /// SceneTransition clears this once the curtain has fully faded out again; nothing in this
    /// class sets it to true.
    /// </summary>
    public bool isSceneTransitionInProgress = false;

    public bool didShowCovenUnlockedAlert = false;

    public bool didStartWithTutorial = false;
    public bool didShowJunkieMessage = false;
    public bool didShowShadyMessage = false;
    public bool didShowInspectorMessage = false;
    public bool didShowSanctuaryMessage = false;
    public bool didShowEnchantmentMessage = false;
    public bool didShowPoisonMessage = false;
    public GameObject sanctuaryMessagePrefab;
    public GameObject enchantmentMessagePrefab;
    public GameObject poisonMessagePrefab;
    public bool didShowSilhouetteMessage = false;
    public bool didShowReturningCustomerMessage = false;
    public bool didShowRepLowMessage = false;
    public bool didDiscoverAllRecipesInDemo = false;

    public List<string> currentCustomerSpriteNames = new List<string>();

    public WitchList witches;
    public WitchLineList witchLines;

    /// <summary>
    /// Witch ids in the order they were unlocked. UnlockWitchAtCoven checks Contains first, so each
    /// id appears at most once.
    /// </summary>
    public List<int> unlockedWitchesAtCoven = new List<int>();
    /// <summary>
    /// Filled in the same call as the id list, but only for the ids 1002 through 1012 that
    /// UnlockWitchAtCoven maps to a name.
    /// </summary>
    public List<string> unlockedWitchesAtCovenNames = new List<string>();

    public GameObject newCustomersNotificationPrefab;
    public GameObject welcomeToCovenMessagePrefab;

    public string currentGrimoireTab;
    public GameObject alertQuestBoard;
    public GameObject alertAltarofWishes;
    public GameObject alertPhotobook;
    public GameObject grimoireRecipeListElementPrefab;
    public GameObject grimoireCustomerListElementPrefab;

    public string currentDifficultyMode;

    public GameObject clickDetectorPanelShop;
    public GameObject clickDetectorPanelSanctuary;

    public Sprite completedQuestSprite;

    public string waterBowlState;

    public bool didUnlockCoven = false;

    public bool didShowMiddlerNotification = false;
    public bool didShowWitchNotification = false;
    public bool didShowLordNotification = false;
    public bool didShowRoyalNotification = false;

    public int numOfMapPanelsOpened = 0;
    public int numOfGrimoirePanelsClosed = 0;

    public GameObject infernalWaterSymbolPrefab;
    public GameObject holyWaterSymbolPrefab;

    public int bazaarRestockCost;
    public int bazaarLastInteractedDay;
    public int stationLastInteractedDay;
    public int covenLastInteractedDay;
    public int sanctuaryLastInteractedDay;
    public int lakeLastInteractedDay;
    public int wellLastInteractedDay;
    public int statueLastInteractedDay;
    public int specialLastInteractedDay;
    public int altarOfWishesLastInteractedDay;
    public int crystalLastInteractedDay;
    public int treeLastInteractedDay;
    public int fairyDenLastInteractedDay;
    public int altarLastInteractedDay;
    public int pumpkingLastInteractedDay;
    public int sleepingBatLastInteractedDay;
    public int coffinLastInteractedDay;

    public Color originalCauldronColor;

    public GameObject currentScene;

    public GameObject normalCursor;
    public GameObject holdingCursor;

    public GameObject pathTracerPrefab;
    public GameObject waterBowlPathTracerPrefab;

    public GameObject mapPanelPrefab;
    public GameObject newDayWarningMessagePrefab;
    public GameObject witchChatMessageInfoPrefab;

    public bool isDisplayingDialogueBox = false;
    public bool isTimeSpiritOnScreen = false;
    public bool isChainSpiritOnScreen = false;

    public GameObject displayLastTutorialButton;
    public GameObject shopSceneMapButton;

    public GameObject arrowPrefab;

    public GameObject gameOverPanel;

    public GameObject day7WishlistPanel;

    public GameObject wishingTreePanelPrefab;

    public GameObject allRecipesDiscoveredMessage;

    public GameObject repLowMessage;
    public GameObject potionJunkieMessage;
    public GameObject shadyCustomerMessagePrefab;
    public GameObject inspectorMessagePrefab;

    public GameObject returningCustomerMessagePrefab;

    public GameObject farmingPatchConfirmPanelPrefab;

    public GameObject silhouetteMessagePrefab;

    public bool didShowWelcomeToCovenMessage = false;

    /// <summary>
    /// Loaded from the saved "Language" value in Start and passed to localizationSuffixManager to
    /// choose which text field to read.
    /// </summary>
    public int currentLanguageIndex;

    public bool didPotionJunkieVisit = false;
    public bool isPotionJunkieMissing = false;
    public bool didShadyCustomerVisit = false;
    public int howLongWillThePotionJunkieBeMissing;
    public int daysPassedSincePotionJunkieWentMissing = 0;

    public FarmingManager farmingManager;

    public GameObject sceneTransitionCurtain;
    public GameObject boilingAnimation;

    public Transform fairySpawnPoint;
    public Transform fairyEndPoint;

    public int numOfTargetsNeededToHexThieves;

    /// <summary>
    /// Both colors are shared by the gold, reputation and gift indicators: the reduced color marks
    /// a loss and the gained color marks a gain or a zero change.
    /// </summary>
    public Color goldReducedColor;
    public Color goldGainedColor;

    /// <summary>
    /// Shown through the "$" placeholder in UpdateDayInfoText.
    /// </summary>
    public int day;
    /// <summary>
    /// Floored at zero only when the GoldAmount label is found, so the value can stay negative
    /// until a refresh finds that label.
    /// </summary>
    public int goldAmount;
    /// <summary>
    /// Raised and lowered only through the two familiarity methods below; the decrease floors it at
    /// zero, and the increase has no upper limit.
    /// </summary>
    public int totalFamiliarityLevel = 0;

    /// <summary>
    /// Keyed by witch id. The Ctrl+8 shortcut in Update treats each value as a level and raises
    /// every level below 12.
    /// </summary>
    public SerializedDictionary<int, int> witchFamiliarityLevels;
    public SerializedDictionary<int, int> witchChatProgresses;
    public SerializedDictionary<int, bool> witchCompletionInfoList;

    //statistics
    public int numOfCoinsCollected = 0;
    public int numOfCoinsGainedFromCustomers = 0;

    /// <summary>
    /// Drives the coven unlock thresholds, the low-reputation warning below 20 and the game-over
    /// check at zero.
    /// </summary>
    public int reputationAmount;

    public int giftAmount = 0;

    /// <summary>
    /// Zero means no ritual, and in that case UpdateActiveRitualInfo only removes the old card.
    /// </summary>
    public int activeRitualId = 0;
    public int amountOfIngredientsBoughtFromBazaar = 0;
    public bool didBuySomethingFromBazaar = false;

    /// <summary>
    /// The B shortcut reads this flag to decide whether to enable or disable build mode.
    /// </summary>
    public bool isBuildModeOn;
    public bool hasItemInHand = false;
    public bool canOpenIngredientSelectionPanel;
    public bool isProceedingToNextDay = false;

    public int numOfChaosRitualsPerformed = 0;
    public int numOfBalanceRitualsPerformed = 0;
    public int numOfOrderRitualsPerformed = 0;
    public int chaosAffiliationLevel = 0;
    public int balanceAffiliationLevel = 0;
    public int orderAffiliationLevel = 0;
    public int numOfConsecutiveDaysWithoutChaosRitual = 0;
    public int numOfConsecutiveDaysWithoutBalanceRitual = 0;
    public int numOfConsecutiveDaysWithoutOrderRitual = 0;

    public string currentGrimoirePanel;

    public string currentUpdrageBuildSpot;

    public List<Transform> customerTargetSlots = new List<Transform>();

    public Transform inventoryContent;
    public Transform ordersContent;

    /// <summary>
    /// These label references are looked up again by name on every refresh, so whatever is assigned
    /// in the Inspector gets replaced.
    /// </summary>
    public TMP_Text goldAmountText;
    public TMP_Text reputationAmountText;
    public TMP_Text giftAmountText;
    public TMP_Text dayInfoText;

    public IngredientList ingredients;

    /// <summary>
    /// One entry per ingredient id. Both add methods search this list by IngredientInfo.id before
    /// creating a new entry, which keeps the ids unique as long as every addition goes through
    /// them.
    /// </summary>
    public List<GameObject> ingredientsInInventory = new List<GameObject>();

    public GameObject ingredientPrefab, draggableIngredientPrefab;
    public GameObject draggableOrderPrefab;
    public GameObject draggableCustomerItemPrefab;
    public GameObject coinPilePrefab;
    public GameObject goldAmountChangeIndicatorPrefab, reputationAmountChangeIndicatorPrefab, repChangeIndicatorInPlacePrefab, goldChangeIndicatorInPlacePrefab, familiarityLevelChangeIndicatorInPlacePrefab;
    public GameObject lockedInDemoIndicatorPrefab;
    public GameObject warningMessagePrefab;
    public GameObject upgradeSelectionPanelPrefab, upgradeListElementPrefab, removeUpgradeButtonPrefab, shopUpgradePrefab, sanctuaryUpgradePrefab, starRatingPrefab;
    public List<GameObject> shopUpgradeSpots = new List<GameObject>();
    public List<GameObject> basketAndPitchforkUpgradeSpots = new List<GameObject>();

    public List<GameObject> activeOrders = new List<GameObject>();

    public QuestList quests;

    public RecipeList recipes;

    public CustomerList customers;

    public GameObject recipePrefab;
    public GameObject questPrefab;
    public GameObject witchFamiliarityListItemPrefab;
    public GameObject customPotionPrefab;
    public GameObject dangerousExperimentPrefab;
    public GameObject orderPrefab;
    public GameObject grimoireRecipePrefab;

    public RitualList ritualList;

    public GameObject ritualPrefab;
    public GameObject autoSaveIndicatorPrefab;
    public GameObject potionJunkieRecipeNotePrefab;
    public GameObject grimoireDoodlePrefab;

    public AchievementList achievements;
    public GameObject achievementPrefab;

    public ShopUpgradeList shopUpgrades;
    public SanctuaryUpgradeList sanctuaryUpgrades;
    public StationUpgradeList stationUpgrades;
    public UITextsWithVariablesList uiTexts;
    public GameObject lockedPrefab;

    public GameObject shopParent;
    public GameObject sanctuaryParent;
    public GameObject bazaarParent;
    public GameObject craftingStationParent;
    public GameObject covenParent;

    public int selectedRecipeId, selectedRecipeUniqueOrderId;
    public int mineralInMortarId;

    public bool isBrewingPotion = false;

    public CustomerSpawner customerSpawner;
    public RandomEncounterManager randomEncounterManager;
    public StainSpawner stainSpawner;
    public FamiliarHunger familiar;

    public GameObject bubblesFXPrefab, stainSparkleFXPrefab, buildFXPrefab;

    public int numOfOrdersAccepted = 0;

    public GameObject lockedFarmingPatchPrefab;

    public CustomerItemList customerItems;

    /// <summary>
    /// Header only groups the counters below in the Unity Inspector and has no effect at runtime.
    /// </summary>
    [Header("Statistics")]
    public int numOfThievesHexed = 0;
    public int numOfFortunesTold = 0;
    public int numOfOrdersDelivered = 0;
    public int numOfCrystalsMined = 0;
    public int numOfOdditiesFoundInTheLake = 0;
    public int numOfPlantsGrown = 0;
    public int numOfStainsCleaned = 0;
    public int numOfFamiliarsFed = 0;
    public int numOfSheepsWokenUp = 0;
    public int numOfSeedsPlanted = 0;
    public int numOfPlantsWatered = 0;
    public int numOfPotionsBrewed = 0;
    public int numOfPerfectLovePotionsBrewed = 0;
    public int numOfPerfectLuckPotionsBrewed = 0;
    public int numOfPerfectHealthPotionsBrewed = 0;
    public int numOfPerfectPotionsBrewed = 0;
    public int numOfDangerousExperimentsBrewed = 0;
    public int numOfWandsCrafted = 0;
    public int numOfCustomerItemsEnchanted = 0;
    public int numOfSlimeCatsRescued = 0;
    public int numOfPoisonedItemsCleaned = 0;
    public int numOfPoisonedItemsApplied = 0;
    public int numOfShopUpgradesUnlocked = 0;
    public int numOfSanctuaryUpgradesUnlocked = 0;
    public int numOfWandOrdersTakenFromCoven = 0;

    public bool didGiveGiftToWitch = false;

    public bool isCleanerUpgradeUsed = false;
    public bool isCollectorUpgradeUsed = false;
    public bool isFrogJarUpgradeUsed = false;
    public bool isSpiritUrnUpgradeUsed = false;
    public bool isAncientSpiritUrnUpgradeUsed = false;
    public bool isProtectiveSpiritsUpgradeUsed = false;
    public bool isMagicTrapUpgradeUsed = false;
    public bool isDistractingDuckUpgradeUsed = false;
    public bool isGnomeHomeUpgradeUsed = false;
    public bool isBeastHomeUpgradeUsed = false;
    public bool isFamiliarHomeUpgradeUsed = false;
    public bool isMusicBoxUpgradeUsed = false;
    public bool isGoldstoneUpgradeUsed = false;
    public bool isStarstoneUpgradeUsed = false;
    public bool isCharmChimeUpgradeUsed = false;
    public bool isFairyinaCageUpgradeUsed = false;
    public bool isFairyonaBranchUpgradeUsed = false;
    public bool isDreamyPerfumeUpgradeUsed = false;
    public bool isCatnipUpgradeUsed = false;
    public bool isSlimeVacuum1UpgradeUsed = false;
    public bool isSlimeVacuum2UpgradeUsed = false;
    public bool isIdolofMeritUpgradeUsed = false;
    public bool isIdolofRichesUpgradeUsed = false;
    public bool isIdolofGoddessUpgradeUsed = false;
    public bool isAromaticIncenseUpgradeUsed = false;
    public bool isSuggestionBoxUpgradeUsed = false;
    public bool isEnchantedWandUpgradeUsed = false;
    public bool isSuperiorWandUpgradeUsed = false;
    public bool isEnchantedRagUpgradeUsed = false;
    public bool isDeliciousFoodUpgradeUsed = false;
    public bool isEnchantedOrbUpgradeUsed = false;
    public bool isSuperiorOrbUpgradeUsed = false;
    public bool isDustCatcherUpgradeUsed = false;
    public bool isDreamCatcherUpgradeUsed = false;
    public bool isNightmareCatcherUpgradeUsed = false;
    public bool isWhisperingWellUpgradeUsed = false;
    public bool isWishingWellUpgradeUsed = false;
    public bool isMoreFloatingGeodesUpgradeUsed = false;
    public bool isMostFloatingGeodesUpgradeUsed = false;
    public bool isBloomingLakeUpgradeUsed = false;
    public bool isLivelyLakeUpgradeUsed = false;
    public bool isStrawBasketUpgradeUsed = false;
    public bool isDuplicatingBasketUpgradeUsed = false;
    public bool isBloomingTreeUpgradeUsed = false;
    public bool isWishingTreeUpgradeUsed = false;
    public bool isPitchforkUpgradeUsed = false;
    public bool isSilverPitchforkUpgradeUsed = false;
    public bool isStatueoftheAcolyteUpgradeUsed = false;
    public bool isStatueoftheOracleUpgradeUsed = false;
    public bool isStatueoftheGoddessUpgradeUsed = false;
    public bool isAltaroftheYoungOnesUpgradeUsed = false;
    public bool isAltaroftheOldOnesUpgradeUsed = false;

    /// <summary>
    /// Instance is set in Awake so that other components can read it in their own Start; another
    /// object's Awake may run before this one.
    /// </summary>
    void Awake()
    {
        Instance = this;
        localizationSuffixManager = GetComponent<LocalizationSuffixManager>();
    }

    void Start()
    {
        // Falls back to language index 0 when no value has been saved.
        currentLanguageIndex = Save.instance.PlayerPrefs.GetInt("Language", 0);

        // Only the gold and day labels are drawn at startup; the reputation and gift labels wait
        // for their own refresh calls.
        UpdateGoldAmountText();
        UpdateDayInfoText();

        canOpenIngredientSelectionPanel = true; // << set to true at the start of the day
    }

    /// <summary>
    /// CancelInvoke by name stops only pending Invoke or InvokeRepeating calls of that method on
    /// that one component. Anything scheduled another way keeps running. The game-over branch calls
    /// this method.
    /// </summary>
    public void DisableSpawners()
    {
        customerSpawner.CancelInvoke("SpawnCustomer");
        stainSpawner.CancelInvoke("SpawnStain");
        familiar.CancelInvoke("GetHungry");
        randomEncounterManager.CancelInvoke("InstantiateRandomEncounter");
    }

    public void EnableSpawners()
    {
    }

    /// <summary>
    /// The curtain fades to opaque over 0.5 s, the scenes are swapped while it hides them, and then
    /// it fades back over 0.5 s, about one second in all. The caller gets no completion callback.
    /// </summary>
    public void SceneTransition(GameObject from, GameObject to)
    {
        LeanTween.alphaCanvas(sceneTransitionCurtain.GetComponent<CanvasGroup>(), 1, 0.5f).setOnComplete(() =>
        {
            // Unity adds "(Clone)" to the names of instantiated prefabs, which is how the open map
            // panel is found here. It is hidden, not destroyed.
            GameObject mapPanel = GameObject.Find("MapPanel(Clone)");
            if (mapPanel != null)
            {
                mapPanel.SetActive(false);
            }
            from.SetActive(false);

            to.SetActive(true);

            // This loops over the list field declared near the end of the class. The loop variable
            // hides the single displayLastTutorialButton field inside the loop, so every tutorial
            // button is switched off after the swap.
            foreach (GameObject displayLastTutorialButton in GameManager.Instance.displayLastTutorialButtons)
            {
                displayLastTutorialButton.SetActive(false);
            }

            // The flag is cleared only in the fade-out callback, so code that checks it stays
            // blocked for the whole transition.
            LeanTween.alphaCanvas(sceneTransitionCurtain.GetComponent<CanvasGroup>(), 0f, 0.5f).setOnComplete(() => { isSceneTransitionInProgress = false; });
        });
    }

    /// <summary>
    /// Refreshes without a change indicator, for direct edits such as the Ctrl+0 shortcut.
    /// </summary>
    public void UpdateGoldAmountText()
    {
        if (GameObject.Find("GoldAmount") != null)
        {
            
            // A negative total is floored, for example -15 becomes 0, before it is displayed.
            goldAmount = goldAmount <= 0 ? 0 : goldAmount;

            goldAmountText = GameObject.Find("GoldAmount").GetComponent<TMP_Text>();
            // "N0" adds group separators and drops decimals according to the current culture, for
            // example 12500 becomes "12,500" under English formatting.
            goldAmountText.text = goldAmount.ToString("N0");
        }

        // GameObject.Find only returns active objects, so merchants are rechecked only while the
        // Shop scene is showing.
        if (GameObject.Find("Shop") != null)
        {
            foreach (GameObject merchant in GameObject.FindGameObjectsWithTag("Merchant"))
            {
                merchant.GetComponent<Merchant>().CheckIfPlayerCanAffordOfferedIngredient();
            }
        }
    }

    /// <summary>
    /// price is the signed change the caller has already applied to goldAmount. This method only
    /// displays it and never changes the total by it.
    /// </summary>
    public void UpdateGoldAmountText(int price)
    {
        if (GameObject.Find("GoldAmount") != null)
        {
            goldAmount = goldAmount <= 0 ? 0 : goldAmount;

            goldAmountText = GameObject.Find("GoldAmount").GetComponent<TMP_Text>();
            goldAmountText.text = goldAmount.ToString("N0");
        }

        // The indicator is parented under the GoldAmount label, and this Find has no null check,
        // so the label must be in the scene.
        GameObject goldAmountChange = Instantiate(Instance.goldAmountChangeIndicatorPrefab, GameObject.Find("GoldAmount").transform);

        // Example: with price -30 and 70 gold left, the indicator reads "-30" in the reduced
        // color, moves down 3 units over 0.5 s and then fades. A price of 0 takes the else branch
        // and shows "+0".
        if (price < 0)
        {
            // The loss text and its animation are applied only while the total is above zero.
            if (goldAmount != 0)
            {
                goldAmountChange.GetComponent<TMP_Text>().text = "-" + Mathf.Abs(price).ToString();
                goldAmountChange.GetComponent<TMP_Text>().color = goldReducedColor;

                LeanTween.moveLocalY(goldAmountChange, -3, 0.5f).setOnComplete(() =>
                {
                    goldAmountChange.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                });
            }
        }
        else
        {
            goldAmountChange.GetComponent<TMP_Text>().text = "+" + price.ToString();
            goldAmountChange.GetComponent<TMP_Text>().color = goldGainedColor;

            LeanTween.moveLocalY(goldAmountChange, 3, 0.5f).setOnComplete(() =>
            {
                goldAmountChange.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            });
        }

        if (GameObject.Find("Shop") != null)
        {
            foreach (GameObject merchant in GameObject.FindGameObjectsWithTag("Merchant"))
            {
                merchant.GetComponent<Merchant>().CheckIfPlayerCanAffordOfferedIngredient();
            }
        }
    }

    /// <summary>
    /// Every step below, including the unlocks and game over, is inside the label check, so nothing
    /// happens while ReputationAmount is not in the scene.
    /// </summary>
    public void UpdateReputationAmountText()
    {
        if (GameObject.Find("ReputationAmount") != null)
        {
            reputationAmount = reputationAmount <= 0 ? 0 : reputationAmount;

            reputationAmountText = GameObject.Find("ReputationAmount").GetComponent<TMP_Text>();
            reputationAmountText.text = reputationAmount.ToString("N0");

            // Totals below 20 get a non-white tint, the same cutoff the low-reputation message
            // uses below.
            reputationAmountText.color = reputationAmount < 20 ? new Color32(255, 158, 158, 255) : Color.white;

            // Set the first time reputation reaches 100; nothing in this class resets it.
            if (reputationAmount >= 100 && !didUnlockCoven)
            {
                didUnlockCoven = true;
            }

            // The thresholds add up and are all checked on every call. For example, 260 reputation
            // unlocks 1002, 1004, 1008, 1009 and 1005. Calling again adds nothing, because
            // UnlockWitchAtCoven skips ids it already has.
            if (reputationAmount >= 100)
            {
                Instance.UnlockWitchAtCoven(1002);
                Instance.UnlockWitchAtCoven(1004);
                Instance.UnlockWitchAtCoven(1008);
            }

            if (reputationAmount >= 175)
            {
                Instance.UnlockWitchAtCoven(1009);
            }

            if (reputationAmount >= 250)
            {
                Instance.UnlockWitchAtCoven(1005);
            }

            if (reputationAmount >= 325)
            {
                Instance.UnlockWitchAtCoven(1003);
            }

            if (reputationAmount >= 400)
            {
                Instance.UnlockWitchAtCoven(1010);
            }

            if (reputationAmount >= 500)
            {
                Instance.UnlockWitchAtCoven(1012);
            }

            if (reputationAmount >= 600)
            {
                Instance.UnlockWitchAtCoven(1011);
            }

            if (reputationAmount >= 700)
            {
                Instance.UnlockWitchAtCoven(1007);
            }

            if (reputationAmount >= 800)
            {
                Instance.UnlockWitchAtCoven(1006);
            }
            
            // Shown at most once, and only in games started with the tutorial. The Shop object
            // must be active because it becomes the message's parent.
            if (Instance.didStartWithTutorial && reputationAmount < 20 && !Instance.didShowRepLowMessage)
            {
                Instantiate(repLowMessage, GameObject.Find("Shop").transform);
                Instance.didShowRepLowMessage = true;
            }

            // After the floor above this can only mean exactly zero.
            if (reputationAmount <= 0)
            {
                // The panel is activated before the Find on the next line, because Find cannot see
                // inactive objects. Then the shop timer stops, the first child of each occupied
                // customer slot fades out, and the spawners are cancelled.
                gameOverPanel.SetActive(true);
                LeanTween.alphaCanvas(GameObject.Find("GameOverPanel").GetComponent<CanvasGroup>(), 1, 0.25f);

                GameObject.Find("Shop").GetComponent<ShopTimer>().enabled = false;

                // Only the first child of each slot is faded, so any other children of a slot are
                // left as they are.
                foreach (Transform customerSlot in GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().customerSlots)
                {
                    if (customerSlot.transform.childCount != 0)
                    {
                        customerSlot.GetChild(0).GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                    }
                }

                DisableSpawners();
            }
        }
    }

    /// <summary>
    /// Unlike the other reputation refreshes, this one draws the total without "N0", sends the loss
    /// to a separate indicator prefab under ReputationLostMessageSpawnPoint, and runs no unlocks,
    /// no game-over check and no merchant recheck.
    /// </summary>
    public void UpdateReputationAmountTextOrderExpired(int reputation)
    {
        if (GameObject.Find("ReputationAmount") != null)
        {
            reputationAmount = reputationAmount <= 0 ? 0 : reputationAmount;

            reputationAmountText = GameObject.Find("ReputationAmount").GetComponent<TMP_Text>();
            reputationAmountText.text = reputationAmount.ToString();
        }

        GameObject reputationAmountChange = Instantiate(Instance.reputationAmountChangeIndicatorPrefab, GameObject.Find("ReputationLostMessageSpawnPoint").transform);
        // The signed change is handed to the indicator component itself. Only a negative change
        // with a nonzero total is recolored and animated here.
        reputationAmountChange.GetComponent<ReputationAmountChangeIndicator>().reputationLost = reputation;

        if (reputation < 0 && reputationAmount != 0)
        {
            reputationAmountChange.GetComponent<TMP_Text>().color = goldReducedColor;

            LeanTween.moveLocalY(reputationAmountChange, -3, 0.5f).setOnComplete(() =>
            {
                reputationAmountChange.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            });
        }
    }

    /// <summary>
    /// Here the unlock checks run even when the label is missing, unlike the no-argument version.
    /// This version has no game-over check. reputation is only displayed, never added to the total.
    /// </summary>
    public void UpdateReputationAmountText(int reputation)
    {
        if (GameObject.Find("ReputationAmount") != null)
        {
            reputationAmount = reputationAmount <= 0 ? 0 : reputationAmount;

            reputationAmountText = GameObject.Find("ReputationAmount").GetComponent<TMP_Text>();
            reputationAmountText.text = reputationAmount.ToString("N0");
        }

        if (reputationAmount >= 100 && !didUnlockCoven)
        {
            didUnlockCoven = true;
        }

        if (reputationAmount >= 100)
        {
            Instance.UnlockWitchAtCoven(1002);
            Instance.UnlockWitchAtCoven(1004);
            Instance.UnlockWitchAtCoven(1008);
        }

        if (reputationAmount >= 175)
        {
            Instance.UnlockWitchAtCoven(1009);
        }

        if (reputationAmount >= 250)
        {
            Instance.UnlockWitchAtCoven(1005);
        }
        
        if (reputationAmount >= 325)
        {
            Instance.UnlockWitchAtCoven(1003);
        }

        if (reputationAmount >= 400)
        {
            Instance.UnlockWitchAtCoven(1010);
        }

        if (reputationAmount >= 500)
        {
            Instance.UnlockWitchAtCoven(1012);
        }

        if (reputationAmount >= 600)
        {
            Instance.UnlockWitchAtCoven(1011);
        }

        if (reputationAmount >= 700)
        {
            Instance.UnlockWitchAtCoven(1007);
        }

        if (reputationAmount >= 800)
        {
            Instance.UnlockWitchAtCoven(1006);
        }

        // Reuses the gold indicator prefab under the ReputationAmount label, which must exist
        // because this Find has no null check.
        GameObject reputationAmountChange = Instantiate(Instance.goldAmountChangeIndicatorPrefab, GameObject.Find("ReputationAmount").transform);

        if (reputation < 0)
        {
            if (reputationAmount != 0)
            {
                reputationAmountChange.GetComponent<TMP_Text>().text = "-" + Mathf.Abs(reputation).ToString();
                reputationAmountChange.GetComponent<TMP_Text>().color = goldReducedColor;

                LeanTween.moveLocalY(reputationAmountChange, -3, 0.5f).setOnComplete(() =>
                {
                    reputationAmountChange.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                });
            }
        }
        else
        {
            reputationAmountChange.GetComponent<TMP_Text>().text = "+" + reputation.ToString();
            reputationAmountChange.GetComponent<TMP_Text>().color = goldGainedColor;

            LeanTween.moveLocalY(reputationAmountChange, 3, 0.5f).setOnComplete(() =>
            {
                reputationAmountChange.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            });
        }

        if (GameObject.Find("Shop") != null)
        {
            foreach (GameObject merchant in GameObject.FindGameObjectsWithTag("Merchant"))
            {
                merchant.GetComponent<Merchant>().CheckIfPlayerCanAffordOfferedIngredient();
            }
        }
    }

    /// <summary>
    /// Same floor-and-draw as the gold refresh, but the number is shown without group separators.
    /// </summary>
    public void UpdateGiftAmountText()
    {
        if (GameObject.Find("GiftAmount") != null)
        {
            giftAmount = giftAmount <= 0 ? 0 : giftAmount;

            giftAmountText = GameObject.Find("GiftAmount").GetComponent<TMP_Text>();
            giftAmountText.text = giftAmount.ToString();
        }
    }

    /// <summary>
    /// Mirrors the gold delta refresh with the same colors and 3-unit moves, but it has no merchant
    /// recheck, and the GiftAmount label must exist for the indicator.
    /// </summary>
    public void UpdateGiftAmountText(int gift)
    {
        if (GameObject.Find("GiftAmount") != null)
        {
            giftAmount = giftAmount <= 0 ? 0 : giftAmount;

            giftAmountText = GameObject.Find("GiftAmount").GetComponent<TMP_Text>();
            giftAmountText.text = giftAmount.ToString();
        }

        GameObject giftAmountChange = Instantiate(Instance.goldAmountChangeIndicatorPrefab, GameObject.Find("GiftAmount").transform);

        if (gift < 0)
        {
            if (giftAmount != 0)
            {
                giftAmountChange.GetComponent<TMP_Text>().text = "-" + Mathf.Abs(gift).ToString();
                giftAmountChange.GetComponent<TMP_Text>().color = goldReducedColor;

                LeanTween.moveLocalY(giftAmountChange, -3, 0.5f).setOnComplete(() =>
                {
                    giftAmountChange.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                });
            }
        }
        else
        {
            giftAmountChange.GetComponent<TMP_Text>().text = "+" + gift.ToString();
            giftAmountChange.GetComponent<TMP_Text>().color = goldGainedColor;

            LeanTween.moveLocalY(giftAmountChange, 3, 0.5f).setOnComplete(() =>
            {
                giftAmountChange.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            });
        }
    }

    /// <summary>
    /// The entry is looked up by its key text "Day $". Reflection then reads the public field named
    /// "Text" plus the suffix for the current language, and "$" is replaced with the day number.
    /// For example, day 4 gives "Day 4" when that field holds "Day $". Every suffix the manager can
    /// return must match a public string field on UITextWithVariable.
    /// </summary>
    public void UpdateDayInfoText()
    {
        if (GameObject.Find("DayInfoText") != null)
        {
            dayInfoText = GameObject.Find("DayInfoText").GetComponent<TMP_Text>();

            UITextWithVariable dayInfo = uiTexts.GetUITextWithVariableByText("Day $");
            string text = (string)dayInfo.GetType().GetField("Text" + localizationSuffixManager.AddSuffixForLocalization(currentLanguageIndex)).GetValue(dayInfo);

            dayInfoText.text = text.Replace("$", day.ToString());
        }
    }

    /// <summary>
    /// ActiveRitualParent must exist, since none of these Finds is null-checked. The old card is
    /// removed first. Destroy takes effect at the end of the frame, but that does not matter here
    /// because the new card is created independently.
    /// </summary>
    public void UpdateActiveRitualInfo()
    {
        if (GameObject.Find("ActiveRitualParent").transform.childCount != 0)
        {
            Destroy(GameObject.Find("ActiveRitualParent").transform.GetChild(0).gameObject);
        }

        if (activeRitualId != 0)
        {
            GameObject activeRitual = Instantiate(ritualPrefab, GameObject.Find("ActiveRitualParent").transform);
            // The new card starts fully transparent and fades in over 0.25 s. Its ritual data is
            // set after it is created.
            activeRitual.GetComponent<CanvasGroup>().alpha = 0;
            LeanTween.alphaCanvas(activeRitual.GetComponent<CanvasGroup>(), 1, 0.25f);

            activeRitual.GetComponent<RitualInfo>().ritual = ritualList.GetRitualById(activeRitualId);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.I))
        {
            if (GameObject.Find("MenuCanvas") == null && !GameObject.Find("Inventory").GetComponent<PanelDrawer>().isOpen &&
                !GameObject.Find("Orders").GetComponent<PanelDrawer>().isOpen && GameObject.Find("LockedInDemoPanel") == null)
            {
                GameObject.Find("Inventory").GetComponent<PanelDrawer>().Open();
            }
            else if (GameObject.Find("MenuCanvas") == null && GameObject.Find("Inventory").GetComponent<PanelDrawer>().isOpen &&
                GameObject.Find("LockedInDemoPanel") == null)
            {
                GameObject.Find("Inventory").GetComponent<PanelDrawer>().Close();
            }
        }

        // B enables build mode when the build button exists and is interactable, the map is
        // closed, build mode is off, both drawers are closed and no demo panel is showing.
        // Disabling uses the same conditions except the demo-panel check.
        if (Input.GetKeyDown(KeyCode.B))
        {
            if (GameObject.Find("BuildButton") != null && GameObject.Find("MapPanel(Clone)") == null && GameObject.Find("BuildButton").GetComponent<Button>().interactable && !isBuildModeOn &&
                !GameObject.Find("Inventory").GetComponent<PanelDrawer>().isOpen && !GameObject.Find("Orders").GetComponent<PanelDrawer>().isOpen &&
                GameObject.Find("LockedInDemoPanel") == null)
            {
                GameObject.Find("BuildButton").GetComponent<BuildButton>().EnableBuildMode();
            }
            else if (GameObject.Find("BuildButton") != null && GameObject.Find("MapPanel(Clone)") == null && GameObject.Find("BuildButton").GetComponent<Button>().interactable && isBuildModeOn &&
                !GameObject.Find("Inventory").GetComponent<PanelDrawer>().isOpen && !GameObject.Find("Orders").GetComponent<PanelDrawer>().isOpen)
            {
                GameObject.Find("BuildButton").GetComponent<BuildButton>().DisableBuildMode();
            }
        }

        // Only the left Control key counts. The total rises by 250 and is redrawn without an
        // indicator.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha0))
        {
            goldAmount += 250;
            UpdateGoldAmountText();
        }

        // Goes through the no-argument refresh, so crossing a threshold unlocks witches and the
        // coven flag as usual.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha9))
        {
            reputationAmount += 50;
            UpdateReputationAmountText();
        }

        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha8))
        {
            // The check comes before the addition, so a level of 10 becomes 14 while a level of 12
            // or more stays the same.
            for (int i = 0; i < witchFamiliarityLevels.Count; i++)
            {
                var witchId = witchFamiliarityLevels.ElementAt(i).Key;

                if (Instance.witchFamiliarityLevels[witchId] < 12)
                {
                    Instance.witchFamiliarityLevels[witchId] += 4;
                }
            }
        }

        // Replaces both unlock lists with the names of every recipe of each type.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha7))
        {
            unlockedPotions.Clear();
            unlockedPotions.AddRange(recipes.GetRecipesByType("Potion").Select(r => r.Name));

            unlockedWands.Clear();
            unlockedWands.AddRange(recipes.GetRecipesByType("Wand").Select(r => r.Name));
        }
    }

    /// <summary>
    /// Creates an entry when none has this id, and otherwise adds to the existing one. For example,
    /// two calls with amount 3 for the same id leave one entry holding 6 more than it started with.
    /// </summary>
    public void AddIngredientToInventory(int id, int amount)
    {
        if (ingredientsInInventory.Any(ingredient => ingredient.GetComponent<IngredientInfo>().id == id) == false)
        {
            GameObject i = Instantiate(Instance.ingredientPrefab, Instance.inventoryContent);
            Instance.ingredientsInInventory.Add(i);
            // A new entry adds amount on top of whatever count the prefab starts with. The
            // ingredient data is assigned after the count text is drawn, and the entry then fades
            // in over 0.5 s with a cubic ease.
            i.GetComponent<IngredientInfo>().ingredientAmount += amount;
            i.GetComponent<IngredientInfo>().UpdateIngredientAmountText();
            i.transform.SetParent(Instance.inventoryContent);
            i.GetComponent<CanvasGroup>().alpha = 0;
            i.GetComponent<IngredientInfo>().ingredient = ingredients.GetIngredientById(id);
            LeanTween.alphaCanvas(i.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
        }
        else
        {
            GameObject currentIngredient = ingredientsInInventory.Where(ingredient => ingredient.GetComponent<IngredientInfo>().id == id).FirstOrDefault();
            currentIngredient.GetComponent<IngredientInfo>().ingredientAmount += amount;
            currentIngredient.GetComponent<IngredientInfo>().UpdateIngredientAmountText();
        }
    }

    /// <summary>
    /// Holds one id per unit waiting to be added. ProcessIngredientBuffer counts the ids, moves
    /// them into the inventory and empties the list.
    /// </summary>
    public List<int> ingredientsBuffer = new List<int>();

    public void ProcessIngredientBuffer()
    {
        // Groups repeated ids into counts, for example [5, 5, 7] becomes {5: 2, 7: 1}, so each id
        // touches the inventory only once.
        var bufferSummary = ingredientsBuffer
            .GroupBy(id => id)
            .ToDictionary(group => group.Key, group => group.Count());

        foreach (var summaryItem in bufferSummary)
        {
            int ingredientId = summaryItem.Key;
            int ingredientAmount = summaryItem.Value;

            if (ingredientsInInventory.Any(ingredient => ingredient.GetComponent<IngredientInfo>().id == ingredientId) == false)
            {
                GameObject newIngredientObj = Instantiate(ingredientPrefab, inventoryContent);
                ingredientsInInventory.Add(newIngredientObj);
                newIngredientObj.GetComponent<IngredientInfo>().ingredient = ingredients.GetIngredientById(ingredientId);
                // A new entry's count is set to the buffered count instead of added to the
                // prefab's starting value, and it appears at full opacity at once.
                newIngredientObj.GetComponent<IngredientInfo>().ingredientAmount = ingredientAmount;
                newIngredientObj.GetComponent<IngredientInfo>().UpdateIngredientAmountText();
                newIngredientObj.transform.SetParent(inventoryContent);
                newIngredientObj.GetComponent<CanvasGroup>().alpha = 1;
                LeanTween.alphaCanvas(newIngredientObj.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
            }
            else
            {
                GameObject currentIngredient = ingredientsInInventory.Where(ingredient => ingredient.GetComponent<IngredientInfo>().id == ingredientId).First();
                currentIngredient.GetComponent<IngredientInfo>().ingredientAmount += ingredientAmount;
                currentIngredient.GetComponent<IngredientInfo>().UpdateIngredientAmountText();
            }
        }

        // Clearing at the end means a second call with nothing buffered in between adds nothing.
        ingredientsBuffer.Clear();
    }

    public List<GameObject> ordersToDestroy = new List<GameObject>();

    /// <summary>
    /// A coroutine that must be started with StartCoroutine. Each frame it moves t from 0 to 1 over
    /// the duration; for example, with 0.5 s and frames of 0.1 s, t steps 0.2, 0.4 and so on. The
    /// last frame clamps t to 1, so the cauldron ends on endColor, and the callback gets endColor
    /// once more after the loop. With a duration of 0 or less the loop is skipped, only the
    /// callback runs, and the cauldron is left untouched.
    /// </summary>
    public IEnumerator LerpColor(Color startColor, Color endColor, float duration, Action<Color> onColorUpdate)
    {
        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            float t = Mathf.Clamp01(elapsedTime / duration);

            Color newColor = Color.Lerp(startColor, endColor, t);

            onColorUpdate?.Invoke(newColor);

            // Colors the Cauldron's first child directly on every frame, whatever the callback
            // does. That object must exist and have a SkeletonGraphic.
            GameObject.Find("Cauldron").transform.GetChild(0).GetComponent<SkeletonGraphic>().color = newColor;

            yield return null;
        }

        onColorUpdate?.Invoke(endColor);
    }

    public void IncreaseTotalFamiliarityLevel(int value)
    {
        totalFamiliarityLevel += value;
    }

    /// <summary>
    /// Floors at zero, for example 3 minus 5 gives 0 instead of -2.
    /// </summary>
    public void DecreaseTotalFamiliarityLevel(int value)
    {
        totalFamiliarityLevel -= value;

        if (totalFamiliarityLevel <= 0)
        {
            totalFamiliarityLevel = 0;
        }
    }

    /// <summary>
    /// Every entry is switched off by SceneTransition while the curtain is opaque.
    /// </summary>
    public List<GameObject> displayLastTutorialButtons = new List<GameObject>();

    public List<GameObject> currentlyAskedOrders = new List<GameObject>();

    public List<Sprite> currentCustomerSprites = new List<Sprite>();

    /// <summary>
    /// Does nothing for an id that is already unlocked. In the demo, a witch not marked
    /// AvailableInDemo is skipped without being recorded, so later calls for that id try again.
    /// </summary>
    public void UnlockWitchAtCoven(int witchId)
    {
        if (unlockedWitchesAtCoven.Contains(witchId) == false)
        {
            // Looks the witch up only in the demo, so the id must resolve through GetWitchById in
            // that case.
            if (DemoManager.instance.IsDemo() && !Instance.witches.GetWitchById(witchId).AvailableInDemo)
            {
                return;
            }

            unlockedWitchesAtCoven.Add(witchId);

            // Each mapped id adds its matching name, so the name list grows in the same order as
            // the id list for these ids.
            if (witchId == 1002)
            {
                unlockedWitchesAtCovenNames.Add("good_witch");
            }

            if (witchId == 1003)
            {
                unlockedWitchesAtCovenNames.Add("bad_witch");
            }

            if (witchId == 1004)
            {
                unlockedWitchesAtCovenNames.Add("wild_witch");
            }

            if (witchId == 1005)
            {
                unlockedWitchesAtCovenNames.Add("shaman");
            }

            if (witchId == 1006)
            {
                unlockedWitchesAtCovenNames.Add("mystic");
            }

            if (witchId == 1007)
            {
                unlockedWitchesAtCovenNames.Add("lunar_witch");
            }

            if (witchId == 1008)
            {
                unlockedWitchesAtCovenNames.Add("solar_witch");
            }

            if (witchId == 1009)
            {
                unlockedWitchesAtCovenNames.Add("brewmistress");
            }

            if (witchId == 1010)
            {
                unlockedWitchesAtCovenNames.Add("ritualist");
            }

            if (witchId == 1011)
            {
                unlockedWitchesAtCovenNames.Add("timekeeper");
            }

            if (witchId == 1012)
            {
                unlockedWitchesAtCovenNames.Add("bookworm_witch");
            }
        }
    }

    /// <summary>
    /// Holds recipe names, not ids, as the Ctrl+7 shortcut fills it from recipe Name values.
    /// </summary>
    public List<string> unlockedPotions = new List<string>();
    public List<string> unlockedWands = new List<string>();
    public List<int> unlockedUpgrades = new List<int>();
    public List<int> completedQuests = new List<int>();
}
