/*
 * Keeps game progress between runs as one JSON file at the path given to the constructor.
 * Construction loads that file, if present, into the fields. The Set methods then pull current
 * values, mostly from the GameManager singleton, and Save writes the whole object back through a
 * temporary file. Get methods return the stored value unless it is zero, false, null or empty, in
 * which case the caller's default wins. Scene objects and key-value collections are flattened into
 * plain lists of ids or values, and several of those lists are read together by index.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System;
using UnityEngine;
using System.Globalization;

/// <summary>
/// Hold the game data that we want to keep beteween runs. 
/// </summary>
[System.Serializable]
public class GameData
{
  
    /// <summary>
    /// Set once by the constructor. It is private without SerializeField, so JsonUtility neither
    /// writes it nor reads it back. Initilize does not copy it from parsed data, so loading never
    /// changes where this instance saves.
    /// </summary>
    private string savePath;

    // Game stats
    [SerializeField] private int currentDay = 0;
    /// <summary>
    /// As with the other int fields, 0 doubles as "nothing saved". A gold balance saved as exactly
    /// 0 therefore reloads through GetGoldAmount as the caller's default rather than 0.
    /// </summary>
    [SerializeField] private int goldAmount = 0;
    [SerializeField] private int reputationAmount = 0;
    /// <summary>
    /// The counters from here to numOfOrderRitualsPerformed are overwritten wholesale by their
    /// setters with the same-named GameManager value. Nothing in this class increments them.
    /// </summary>
    [SerializeField] private int numOfThievesHexed = 0;
    [SerializeField] private int numOfFortunesTold = 0;
    [SerializeField] private int numOfOrdersDelivered = 0;
    [SerializeField] private int numOfCrystalsMined = 0;
    [SerializeField] private int numOfOdditiesFoundInTheLake = 0;
    [SerializeField] private int numOfPlantsGrown = 0;
    [SerializeField] private int numOfStainsCleaned = 0;
    [SerializeField] private int numOfFamiliarsFed = 0;
    [SerializeField] private int numOfChaosRitualsPerformed = 0;
    [SerializeField] private int numOfBalanceRitualsPerformed = 0;
    [SerializeField] private int numOfOrderRitualsPerformed = 0;
    /// <summary>
    /// Only a true value here can reach a caller through GetIsPotionJunkieMissing. A saved false
    /// falls through to the caller's default, so a default of true hides a saved false.
    /// </summary>
    [SerializeField] private bool isPotionJunkieMissing = false;
    /// <summary>
    /// Public, unlike its neighbours, so other code can read or write it without the Get/Set pair.
    /// JsonUtility saves it either way because it is public and also marked SerializeField.
    /// </summary>
    [SerializeField] public int howLongWillThePotionJunkieBeMissing = 0;
    /// <summary>
    /// Saved independently of howLongWillThePotionJunkieBeMissing. Each has its own setter, so
    /// calling only one before Save leaves the other at its previously held value.
    /// </summary>
    [SerializeField] public int daysPassedSincePotionJunkieWentMissing = 0;
    /// <summary>
    /// Copied from GameManager.numOfOrdersAccepted. It is separate from numOfOrdersDelivered, and
    /// neither is computed from the other here.
    /// </summary>
    [SerializeField] private int numOfOrdersAccepted = 0;

    /// <summary>
    /// The three shop sign ids are set from method arguments, not from GameManager, so they change
    /// only when a caller passes a new id. Their getters treat 0 as unset.
    /// </summary>
    [SerializeField] private int shopSignFrameId = 0;
    [SerializeField] private int shopSignTextureId = 0;
    [SerializeField] private int shopSignIconId = 0;
    /// <summary>
    /// numOfPotionsBrewed and the perfect-potion counters below are stored side by side but are not
    /// related by any arithmetic in this class.
    /// </summary>
    [SerializeField] private int numOfPotionsBrewed = 0;
    [SerializeField] private int numOfPerfectLovePotionsBrewed = 0;
    [SerializeField] private int numOfPerfectLuckPotionsBrewed = 0;
    [SerializeField] private int numOfPerfectHealthPotionsBrewed = 0;
    /// <summary>
    /// Held apart from the love, luck and health counts. It is not their sum here; each of the four
    /// has its own setter reading its own GameManager field.
    /// </summary>
    [SerializeField] private int numOfPerfectPotionsBrewed = 0;
    [SerializeField] private int numOfDangerousExperimentsBrewed = 0;
    [SerializeField] private int numOfWandsCrafted = 0;
    [SerializeField] private int numOfCustomerItemsEnchanted = 0;
    [SerializeField] private int numOfSlimeCatsRescued = 0;
    [SerializeField] private int numOfPoisonedItemsCleaned = 0;
    [SerializeField] private int numOfPoisonedItemsApplied = 0;
    /// <summary>
    /// Copied as a single running total from GameManager.numOfCoinsGainedFromCustomers. It is
    /// separate from goldAmount, which is the current balance field.
    /// </summary>
    [SerializeField] private int numOfCoinsGainedFromCustomers = 0;
    [SerializeField] private int numOfShopUpgradesUnlocked = 0;
    [SerializeField] private int numOfSanctuaryUpgradesUnlocked = 0;
    /// <summary>
    /// Filled from GameManager.giftAmount by SetGiftAmount. Like other counters, a saved 0 gives
    /// way to the caller's default on read.
    /// </summary>
    [SerializeField] private int giftAmount = 0;
    /// <summary>
    /// Stored as its own number from GameManager.totalFamiliarityLevel. It is not recomputed from
    /// witchFamiliarityLevels in this class.
    /// </summary>
    [SerializeField] private int totalFamiliarityLevel = 0;

    /// <summary>
    /// Has no initializer, so it is null until loaded or set. GetWaterBowlState treats null and the
    /// empty string alike and returns the caller's default for both.
    /// </summary>
    [SerializeField] private string waterBowlState;

    /// <summary>
    /// Filled from GameManager.currentDifficultyMode, whose name differs from this field's. As with
    /// waterBowlState, null or empty reads as unset.
    /// </summary>
    [SerializeField] private string difficultyMode;

    /// <summary>
    /// The bool flags from here on load as false when absent. Their getters can only pass on true;
    /// false always yields the caller's default.
    /// </summary>
    [SerializeField] private bool didGiveGiftToWitch = false;
    [SerializeField] private int numOfWandOrdersTakenFromCoven = 0;

    /// <summary>
    /// Set from GameManager.didUnlockCoven. It is kept separate from didEnterTheCoven and
    /// didShowCovenUnlockedAlert, with no link between them in this class.
    /// </summary>
    [SerializeField] private bool didUnlockCoven = false;
    [SerializeField] private bool didShowMiddlerNotification = false;
    [SerializeField] private bool didShowWitchNotification = false;
    [SerializeField] private bool didShowLordNotification = false;
    [SerializeField] private bool didShowRoyalNotification = false;
    [SerializeField] private bool didShowWelcomeToCovenMessage = false;
    [SerializeField] private bool didShowJunkieMessage = false;
    [SerializeField] private bool didShowShadyMessage = false;
    [SerializeField] private bool didShowInspectorMessage = false;
    [SerializeField] private bool didShowSanctuaryMessage = false;
    [SerializeField] private bool didShowEnchantmentMessage = false;
    [SerializeField] private bool didShowPoisonMessage = false;
    [SerializeField] private bool didShowReturningCustomerMessage = false;
    [SerializeField] private bool didShowRepLowMessage = false;
    /// <summary>
    /// Copied like the other flags. A true value survives Reset only in memory, since Reset deletes
    /// the file but leaves fields as they are.
    /// </summary>
    [SerializeField] private bool didStartWithTutorial = false;
    [SerializeField] private bool didDiscoverAllRecipesInDemo = false;
    [SerializeField] private bool didShowCovenUnlockedAlert = false;
    [SerializeField] private bool didShowSilhouetteMessage = false;


    // Paladin
    [SerializeField] private bool didGiveDangerousExperimentToPaladin = false;

    // Royals
    [SerializeField] private bool didEnterTheCoven = false;
    /// <summary>
    /// The royal flags each copy one GameManager bool through their own setter, so saving all of
    /// them requires calling each setter.
    /// </summary>
    [SerializeField] private bool didMeetTheKing = false;
    [SerializeField] private bool didMeetTheQueen = false;
    [SerializeField] private bool didBuildStatueOfTheGoddess = false;
    /// <summary>
    /// Held as an independent flag; nothing in this class derives it from other progress fields.
    /// </summary>
    [SerializeField] private bool didBeatDarkSpirit = false;

    // JUNKIE
    [SerializeField] private bool didGetGiftFromWitch = false;
    /// <summary>
    /// Paired by name with didGetGiftFromWitch just above. The two are saved and loaded
    /// independently.
    /// </summary>
    [SerializeField] private bool didGivePotionToJunkie = false;

    // FAMILIAR
    [SerializeField] private int numOfTimesFamiliarPet = 0;

    /// <summary>
    /// Set from GameManager.didShowCovenInvitation. It is unrelated in this class to
    /// didUnlockCoven.
    /// </summary>
    [SerializeField] private bool didShowCovenInvitation = false;
    [SerializeField] private bool didGiveDangerousExperimentToPotionJunkie = false;

    /// <summary>
    /// Eleven relationship flags follow, each copied from a same-named GameManager bool. They are
    /// not derived from witchFamiliarityLevels here, so they can disagree with it if only one side
    /// is updated.
    /// </summary>
    [SerializeField] private bool didMaximizeRelationWithGoodWitch = false;
    [SerializeField] private bool didMaximizeRelationWithBadWitch = false;
    [SerializeField] private bool didMaximizeRelationWithWildWitch = false;
    [SerializeField] private bool didMaximizeRelationWithShaman = false;
    [SerializeField] private bool didMaximizeRelationWithMystic = false;
    [SerializeField] private bool didMaximizeRelationWithLunarWitch = false;
    [SerializeField] private bool didMaximizeRelationWithSolarWitch = false;
    [SerializeField] private bool didMaximizeRelationWithBrewmistress = false;
    [SerializeField] private bool didMaximizeRelationWithRitualist = false;
    [SerializeField] private bool didMaximizeRelationWithTimekeeper = false;
    [SerializeField] private bool didMaximizeRelationWithBookwormWitch = false;
    /// <summary>
    /// The three ending flags below are plain copies of GameManager values, with no check against
    /// the potion or relationship data they sit beside.
    /// </summary>
    [SerializeField] private bool didShowSupremeWitchEnding = false;
    [SerializeField] private bool didShowAllPotionsDiscoveredEnding = false;
    [SerializeField] private bool didShowAllWitchesMaxRelationEnding = false;

    /// <summary>
    /// Copied from GameManager.numOfSheepsWokenUp. A saved 0 reads back as the caller's default.
    /// </summary>
    [SerializeField] private int numOfSheepsWokenUp = 0;

    /// <summary>
    /// Set from an argument like the shop sign ids. Because 0 means unset, a sprite id of 0 cannot
    /// be saved distinctly from having no choice.
    /// </summary>
    [SerializeField] private int familiarSpriteId = 0;

    //list stats

    [SerializeField] private List<int> ingredientsInInventory = new();
    /// <summary>
    /// Read together with ingredientsInInventory: index i in both lists describes the same
    /// GameManager inventory object, because both setters walk that collection in the same order.
    /// For example, objects with ids 3 and 7 holding 2 and 5 save as [3,7] and [2,5].
    /// </summary>
    [SerializeField] private List<int> ingredientAmounts = new();

    /// <summary>
    /// Holds one RecipeInfo id per active order. The other ordersInInventory lists each hold one
    /// more property of the same orders at the same index, together forming one record per order.
    /// For example, two active orders give two entries in each list, with index 0 for the first
    /// order in GameManager.activeOrders.
    /// </summary>
    [SerializeField] private List<int> ordersInInventory = new();

    /// <summary>
    /// Order-column list of RecipeInfo.orderedBy strings, indexed like ordersInInventory.
    /// </summary>
    [SerializeField] private List<string> ordersInInventoryOrderedByInfo = new();
    [SerializeField] private List<bool> ordersInInventoryReadyStatus = new();
    [SerializeField] private List<bool> ordersInInventoryIsCovenOrderInfo = new();
    /// <summary>
    /// Float column of star ratings, aligned with ordersInInventory. These are the only floats
    /// saved, so their text form is what the culture setting in WriteToJson touches.
    /// </summary>
    [SerializeField] private List<float> ordersInInventoryStarRatingInfo = new();

    /// <summary>
    /// Holds one entry per shop upgrade spot in spot order, with 0 for an empty spot so that list
    /// position keeps matching spot position.
    /// </summary>
    [SerializeField] private List<int> shopUpgrades = new();

    /// <summary>
    /// Built like shopUpgrades, with 0 for empty spots, but it reads SanctuaryUpgradeInfo ids from
    /// GameManager.basketAndPitchforkUpgradeSpots.
    /// </summary>
    [SerializeField] private List<int> basketAndPitchforkUpgrades = new();

    /// <summary>
    /// Potion names as strings, copied element by element from GameManager.unlockedPotions, so this
    /// list never shares storage with the source.
    /// </summary>
    [SerializeField] private List<string> unlockedPotions = new();

    /// <summary>
    /// plantedSeedIds, daysLeftToBloomInfo and isWateredInfo are element-for-element copies of
    /// three farmingManager collections. They line up by index only as far as those sources do.
    /// </summary>
    [SerializeField] private List<int> plantedSeedIds = new();
    [SerializeField] private List<int> daysLeftToBloomInfo = new();
    [SerializeField] private List<bool> isWateredInfo = new();

    /// <summary>
    /// Integer upgrade ids copied from GameManager.unlockedUpgrades. This list is distinct from
    /// shopUpgrades, which is positional and uses 0 for gaps.
    /// </summary>
    [SerializeField] private List<int> unlockedUpgrades = new();

    /// <summary>
    /// Order columns continue here: days left, gold offered, customer item id and unique order id,
    /// each indexed like ordersInInventory.
    /// </summary>
    [SerializeField] private List<int> ordersInInventoryDaysLeftInfo = new();
    [SerializeField] private List<int> ordersInInventoryGoldOfferedInfo = new();
    [SerializeField] private List<int> ordersInInventoryCustomerItemIdInfo = new();
    /// <summary>
    /// The per-order unique id lets one order be told apart from another that shares the same
    /// recipe id in ordersInInventory.
    /// </summary>
    [SerializeField] private List<int> ordersInInventoryUniqueOrderIdInfo = new();

    /// <summary>
    /// Copied from farmingManager.isLocked, one bool per entry in source order.
    /// </summary>
    [SerializeField] private List<bool> isFarmingPatchLockedInfo = new();

    /// <summary>
    /// Holds only the values of GameManager's int-to-int pairs, since JsonUtility cannot serialize
    /// dictionaries. The keys are dropped, so position is the only link back to a witch.
    /// </summary>
    [SerializeField] private List<int> witchFamiliarityLevels = new();

    /// <summary>
    /// Ints copied from UnlockablesManager.Instance, the one list here whose source is not
    /// GameManager.
    /// </summary>
    [SerializeField] private List<int> unlockedUnlockables = new();

    /// <summary>
    /// Wand names as strings, copied from GameManager.unlockedWands.
    /// </summary>
    [SerializeField] private List<string> unlockedWands = new();

    /// <summary>
    /// Quest ids copied from GameManager.completedQuests with no day check.
    /// </summary>
    [SerializeField] private List<int> completedQuests = new();

    /// <summary>
    /// Plain witch ids. By contrast, the next two lists keep only values from key-value pairs and
    /// so depend on enumeration order.
    /// </summary>
    [SerializeField] private List<int> unlockedWitchesAtCoven = new();
    /// <summary>
    /// Values of GameManager.witchChatProgresses pairs in enumeration order, without their keys.
    /// </summary>
    [SerializeField] private List<int> witchChatProgresses = new();
    /// <summary>
    /// Values of GameManager.witchCompletionInfoList pairs, again without their keys.
    /// </summary>
    [SerializeField] private List<bool> witchCompletionInfoList = new();

    /// <summary>
    /// Holds one id per sanctuary upgrade placer. Unlike shopUpgrades, there is no empty case; an
    /// id is read from every placer object.
    /// </summary>
    [SerializeField] private List<int> sanctuaryUpgrades = new();


    //methods

    public GameData(string path){
        // The path must be stored before Initilize runs, because loading reads from it. Only a
        // JSON parse error is caught there, so an IO error while reading escapes this constructor.
        savePath = path;
        // Loads at construction, so a new GameData already holds saved progress when a readable
        // file exists. Otherwise the fields keep their initializers.
        this.Initilize();
    }

    /// <summary>
    /// Loads the save in three checked steps: the file must exist, its text must not be blank, and
    /// JsonUtility must parse it. A failing step only logs and leaves the fields as they were, so
    /// calling this again on a live object after a failed read keeps in-memory values.
    /// </summary>
    public void Initilize(){
        if (File.Exists(savePath)) {
            // The using block closes the file even if parsing throws, so the later temp-file swap
            // in WriteToJson is not blocked by a handle left open here.
            using (StreamReader reader = new StreamReader(savePath)){
                // Reads the whole file at once. The save is a single JSON object, and WriteToJson
                // writes it followed by a newline.
                string json = reader.ReadToEnd();

                // IsNullOrWhiteSpace also treats a file of only spaces or newlines as empty, so
                // such a file logs "json empty" instead of reaching the parser.
                if(!string.IsNullOrWhiteSpace(json)){
                    try{
                        // Parses into a separate GameData rather than into this one, so a parse
                        // failure changes nothing here. Values are then copied field by field,
                        // which means a newly added field must also be copied below or it will
                        // load as its initializer.
                        GameData data = JsonUtility.FromJson<GameData>(json);

                        // The copy order carries no meaning. Each assignment is independent, and
                        // none reads a field set earlier in this block.
                        currentDay = data.currentDay;
                        goldAmount = data.goldAmount;
                        reputationAmount = data.reputationAmount;

                        // Lists are taken over by reference from the parsed object rather than
                        // copied. That object is not kept anywhere else, so these lists end up
                        // held only by this instance.
                        ingredientsInInventory = data.ingredientsInInventory;
                        ingredientAmounts = data.ingredientAmounts;

                        ordersInInventory = data.ordersInInventory;
                        ordersInInventoryOrderedByInfo = data.ordersInInventoryOrderedByInfo;
                        ordersInInventoryReadyStatus = data.ordersInInventoryReadyStatus;
                        ordersInInventoryIsCovenOrderInfo = data.ordersInInventoryIsCovenOrderInfo;
                        ordersInInventoryStarRatingInfo = data.ordersInInventoryStarRatingInfo;

                        // shopUpgrades and basketAndPitchforkUpgrades come back in the positional
                        // form their setters wrote, with 0 still marking empty spots.
                        shopUpgrades = data.shopUpgrades;
                        basketAndPitchforkUpgrades = data.basketAndPitchforkUpgrades;

                        numOfThievesHexed = data.numOfThievesHexed;
                        numOfFortunesTold = data.numOfFortunesTold;
                        numOfOrdersDelivered = data.numOfOrdersDelivered;
                        numOfCrystalsMined = data.numOfCrystalsMined;
                        numOfOdditiesFoundInTheLake = data.numOfOdditiesFoundInTheLake;
                        numOfPlantsGrown = data.numOfPlantsGrown;
                        numOfStainsCleaned = data.numOfStainsCleaned;
                        numOfFamiliarsFed = data.numOfFamiliarsFed;
                        numOfChaosRitualsPerformed = data.numOfChaosRitualsPerformed;
                        numOfBalanceRitualsPerformed = data.numOfBalanceRitualsPerformed;
                        numOfOrderRitualsPerformed = data.numOfOrderRitualsPerformed;
                        
                        // The farming, potion and order lists load whatever length was saved.
                        // Nothing here checks that parallel lists have equal lengths.
                        unlockedPotions = data.unlockedPotions;

                        plantedSeedIds = data.plantedSeedIds;
                        daysLeftToBloomInfo = data.daysLeftToBloomInfo;
                        isWateredInfo = data.isWateredInfo;

                        unlockedUpgrades = data.unlockedUpgrades;

                        ordersInInventoryDaysLeftInfo = data.ordersInInventoryDaysLeftInfo;
                        ordersInInventoryGoldOfferedInfo = data.ordersInInventoryGoldOfferedInfo;

                        isPotionJunkieMissing = data.isPotionJunkieMissing;
                        howLongWillThePotionJunkieBeMissing = data.howLongWillThePotionJunkieBeMissing;
                        daysPassedSincePotionJunkieWentMissing = data.daysPassedSincePotionJunkieWentMissing;
                        numOfOrdersAccepted = data.numOfOrdersAccepted;

                        ordersInInventoryUniqueOrderIdInfo = data.ordersInInventoryUniqueOrderIdInfo;

                        isFarmingPatchLockedInfo = data.isFarmingPatchLockedInfo;
                        ordersInInventoryCustomerItemIdInfo = data.ordersInInventoryCustomerItemIdInfo;
                        shopSignFrameId = data.shopSignFrameId;
                        shopSignTextureId = data.shopSignTextureId;
                        shopSignIconId = data.shopSignIconId;
                        numOfPotionsBrewed = data.numOfPotionsBrewed;
                        numOfPerfectLovePotionsBrewed = data.numOfPerfectLovePotionsBrewed;
                        numOfPerfectLuckPotionsBrewed = data.numOfPerfectLuckPotionsBrewed;
                        numOfPerfectHealthPotionsBrewed = data.numOfPerfectHealthPotionsBrewed;
                        numOfPerfectPotionsBrewed = data.numOfPerfectPotionsBrewed;
                        numOfDangerousExperimentsBrewed = data.numOfDangerousExperimentsBrewed;
                        numOfWandsCrafted = data.numOfWandsCrafted;
                        numOfCustomerItemsEnchanted = data.numOfCustomerItemsEnchanted;
                        numOfSlimeCatsRescued = data.numOfSlimeCatsRescued;
                        numOfPoisonedItemsCleaned = data.numOfPoisonedItemsCleaned;
                        numOfPoisonedItemsApplied = data.numOfPoisonedItemsApplied;
                        numOfCoinsGainedFromCustomers = data.numOfCoinsGainedFromCustomers;
                        numOfShopUpgradesUnlocked = data.numOfShopUpgradesUnlocked;
                        numOfSanctuaryUpgradesUnlocked = data.numOfSanctuaryUpgradesUnlocked;
                        giftAmount = data.giftAmount;
                        // Restores the value-only list; no keys were saved, so none are restored.
                        witchFamiliarityLevels = data.witchFamiliarityLevels;
                        totalFamiliarityLevel = data.totalFamiliarityLevel;
                        unlockedUnlockables = data.unlockedUnlockables;
                        unlockedWands = data.unlockedWands;
                        // May still load as null or empty. GetWaterBowlState and GetDifficultyMode
                        // then fall back to the caller's default.
                        waterBowlState = data.waterBowlState;
                        difficultyMode = data.difficultyMode;

                        didGiveGiftToWitch = data.didGiveGiftToWitch;
                        numOfWandOrdersTakenFromCoven = data.numOfWandOrdersTakenFromCoven;
                        completedQuests = data.completedQuests;

                        didUnlockCoven = data.didUnlockCoven;
                        didShowMiddlerNotification = data.didShowMiddlerNotification;
                        didShowWitchNotification = data.didShowWitchNotification;
                        didShowLordNotification = data.didShowLordNotification;
                        didShowRoyalNotification = data.didShowRoyalNotification;
                        unlockedWitchesAtCoven = data.unlockedWitchesAtCoven;
                        witchChatProgresses  = data.witchChatProgresses;
                        witchCompletionInfoList = data.witchCompletionInfoList;
                        didShowWelcomeToCovenMessage = data.didShowWelcomeToCovenMessage;
                        didShowJunkieMessage  = data.didShowJunkieMessage;
                        didShowShadyMessage  = data.didShowShadyMessage;
                        didShowInspectorMessage = data.didShowInspectorMessage;
                        didShowSanctuaryMessage = data.didShowSanctuaryMessage;
                        didShowEnchantmentMessage = data.didShowEnchantmentMessage;
                        didShowPoisonMessage = data.didShowPoisonMessage;
                        didShowReturningCustomerMessage = data.didShowReturningCustomerMessage;
                        didShowRepLowMessage = data.didShowRepLowMessage;
                        didStartWithTutorial = data.didStartWithTutorial;
                        didDiscoverAllRecipesInDemo = data.didDiscoverAllRecipesInDemo;
                        didShowCovenUnlockedAlert = data.didShowCovenUnlockedAlert;

                        sanctuaryUpgrades = data.sanctuaryUpgrades;

                        didShowSilhouetteMessage = data.didShowSilhouetteMessage;

                        didGiveDangerousExperimentToPaladin = data.didGiveDangerousExperimentToPaladin;

                        didEnterTheCoven = data.didEnterTheCoven;
                        didMeetTheKing = data.didMeetTheKing;
                        didMeetTheQueen = data.didMeetTheQueen;
                        didBuildStatueOfTheGoddess = data.didBuildStatueOfTheGoddess;
                        didBeatDarkSpirit = data.didBeatDarkSpirit;

                        didGetGiftFromWitch = data.didGetGiftFromWitch;
                        didGivePotionToJunkie = data.didGivePotionToJunkie;
                        numOfTimesFamiliarPet = data.numOfTimesFamiliarPet;
                        didShowCovenInvitation = data.didShowCovenInvitation;
                        didGiveDangerousExperimentToPotionJunkie = data.didGiveDangerousExperimentToPotionJunkie;

                        didMaximizeRelationWithGoodWitch = data.didMaximizeRelationWithGoodWitch;
                        didMaximizeRelationWithBadWitch = data.didMaximizeRelationWithBadWitch;
                        didMaximizeRelationWithWildWitch = data.didMaximizeRelationWithWildWitch;
                        didMaximizeRelationWithShaman = data.didMaximizeRelationWithShaman;
                        didMaximizeRelationWithMystic = data.didMaximizeRelationWithMystic;
                        didMaximizeRelationWithLunarWitch = data.didMaximizeRelationWithLunarWitch;
                        didMaximizeRelationWithSolarWitch = data.didMaximizeRelationWithSolarWitch;
                        didMaximizeRelationWithBrewmistress = data.didMaximizeRelationWithBrewmistress;
                        didMaximizeRelationWithRitualist = data.didMaximizeRelationWithRitualist;
                        didMaximizeRelationWithTimekeeper = data.didMaximizeRelationWithTimekeeper;
                        didMaximizeRelationWithBookwormWitch = data.didMaximizeRelationWithBookwormWitch;
                        didShowSupremeWitchEnding = data.didShowSupremeWitchEnding;
                        didShowAllPotionsDiscoveredEnding = data.didShowAllPotionsDiscoveredEnding;
                        didShowAllWitchesMaxRelationEnding = data.didShowAllWitchesMaxRelationEnding;

                        numOfSheepsWokenUp = data.numOfSheepsWokenUp;

                        familiarSpriteId = data.familiarSpriteId;
                    } catch (ArgumentException){
                        Debug.Log("corrupted file");
                    }
                } else {
                    // Reached for a file that exists but holds only whitespace; fields keep their
                    // initial values.
                    Debug.Log("json empty");
                }        
            }
        } else {
            // The normal case on a first run: nothing is loaded and all fields keep their
            // initializers.
            Debug.Log("no file");
        }
    }

    /// <summary>
    /// Writes only what the fields hold right now and pulls nothing from GameManager itself, so the
    /// needed Set methods must run before this for current progress to be saved.
    /// </summary>
    public void Save(){
        WriteToJson();
    }

    /// <summary>
    /// Serializes this object to JSON, writes it to a temporary file, then swaps that file into
    /// place. Every step runs inside one try block, so failures are logged rather than thrown.
    /// </summary>
    public void WriteToJson(){
        try {
            Debug.Log("Saving Game!");

            // Creates the save folder, and any missing parents, when absent. It does nothing if
            // the folder already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(savePath));

            // Pins the current thread's culture to en-US before serializing, so culture-dependent
            // number text, such as a star rating of 4.5, uses a period rather than a comma. The
            // setting is not restored and stays in effect for later code on this thread.
            CultureInfo culture = CultureInfo.CreateSpecificCulture("en-US");
            Thread.CurrentThread.CurrentCulture = culture;

            // JsonUtility includes public fields and private fields marked SerializeField.
            // savePath is neither, so the file never records its own location.
            string json = JsonUtility.ToJson(this);

            // The temp file sits next to the real one under the same name plus ".tmp"; for
            // example, save.json is written first as save.json.tmp.
            string tempPath = savePath + ".tmp";
            // Disposing the writer at the end of this block flushes the text and releases the temp
            // file. Moving or replacing a file that is still open would fail.
            using (StreamWriter writer = new StreamWriter(tempPath)) {
                writer.WriteLine(json);
            }

            // File.Replace needs an existing destination, hence the branch: the first save moves
            // the temp file into place, and later saves replace the old file. Either way the old
            // save is overwritten only after the new text is fully written, so an interrupted
            // write leaves it intact. The null argument keeps no backup copy.
            if (File.Exists(savePath)) {
                File.Replace(tempPath, savePath, null);
            } else {
                // On a first save File.Move simply renames the finished temp file to the save
                // path.
                File.Move(tempPath, savePath);
            }
        }
        catch (Exception e) {
            // Errors from folder creation through the final swap are logged and swallowed, so
            // callers get no sign that saving failed. If the swap step is what failed, a leftover
            // .tmp file can remain beside the save.
            Debug.LogError("Save error: " + e);
        }
    }

    /// <summary>
    /// Deletes only the file. The fields in memory are untouched, so a later Save writes the same
    /// progress back unless a new GameData is built first.
    /// </summary>
    public void Reset(){
        // The existence check avoids touching a path with no file, for example when Reset runs
        // before any save.
        if(File.Exists(savePath)){
            File.Delete(savePath);
        }
    }

    /// <summary>
    /// Day 0 counts as no saved day. With currentDay 0 and a default of 1 this returns 1; with
    /// currentDay 5 it returns 5 whatever the default. The other int getters follow the same rule.
    /// </summary>
    public int GetCurrentDay(int defaultValue) {
        if(currentDay != 0)
            return currentDay;

        return defaultValue;
    }

    /// <summary>
    /// Reads GameManager.Instance, so the manager must exist when this runs. The value stays in
    /// memory until Save writes it.
    /// </summary>
    public void SetCurrentDay() => currentDay = GameManager.Instance.day;

    /// <summary>
    /// Same zero-means-unset rule as GetCurrentDay: a saved balance of 0 returns the caller's
    /// default.
    /// </summary>
    public int GetGoldAmount(int defaultValue) {
        if(goldAmount != 0)
            return goldAmount;

        return defaultValue;
    }

    /// <summary>
    /// Copies the live balance into the field; the file changes only on the next Save.
    /// </summary>
    public void SetGoldAmount() => goldAmount = GameManager.Instance.goldAmount;

     /// <summary>
     /// Follows the same fallback as the gold and day getters.
     /// </summary>
     public int GetReputationAmount(int defaultValue) {
        if(reputationAmount != 0)
            return reputationAmount;

        return defaultValue;
    }

    /// <summary>
    /// Overwrites the stored reputation with GameManager's current value.
    /// </summary>
    public void SetReputationAmount() => reputationAmount = GameManager.Instance.reputationAmount;

    /// <summary>
    /// Returns the stored list itself, not a copy. Edits made by the caller change what the next
    /// Save writes, and a later Set call that clears and refills the list changes what the caller
    /// sees.
    /// </summary>
    public List<int> GetIngredientsInInventory(List<int> defaultValue) {
        if(ingredientsInInventory != null)
            return ingredientsInInventory;

        return defaultValue;
    }

    /// <summary>
    /// Does nothing while GameManager's day is 0 or below, leaving the earlier list in place.
    /// Otherwise it rebuilds the list from scratch with one IngredientInfo id per inventory object,
    /// and each object must carry that component.
    /// </summary>
    public void SetIngredientsInInventory() {
        if(GameManager.Instance.day > 0  ) {
            // Clearing first keeps entries from piling up: two calls with inventory ids [3,7] give
            // [3,7], not [3,7,3,7].
            ingredientsInInventory.Clear();
            foreach(GameObject ingredient in GameManager.Instance.ingredientsInInventory){
                ingredientsInInventory.Add(ingredient.GetComponent<IngredientInfo>().id);
            }
        }
    } 

    /// <summary>
    /// Returns the live amounts list that pairs by index with GetIngredientsInInventory.
    /// </summary>
    public List<int> GetIngredientAmounts(List<int> defaultValue) {
        if(ingredientAmounts != null)
            return ingredientAmounts;

        return defaultValue;
    }

    /// <summary>
    /// Walks the same GameManager collection as SetIngredientsInInventory under the same day check.
    /// Calling both together keeps ids and amounts aligned.
    /// </summary>
    public void SetIngredientAmounts() {
        if(GameManager.Instance.day > 0  ) {
            ingredientAmounts.Clear();
            foreach(GameObject ingredient in GameManager.Instance.ingredientsInInventory){
                ingredientAmounts.Add(ingredient.GetComponent<IngredientInfo>().ingredientAmount);
            }
        }
    } 

    /// <summary>
    /// The id column of the saved orders; its length is the number of orders that were active when
    /// it was last set.
    /// </summary>
    public List<int> GetOrdersInInventory(List<int> defaultValue) {
        if(ordersInInventory != null)
            return ordersInInventory;

        return defaultValue;
    }

    /// <summary>
    /// Rebuilds the id column from GameManager.activeOrders when the day is above 0. Each order
    /// must carry a RecipeInfo component.
    /// </summary>
    public void SetOrdersInInventory() {
        if(GameManager.Instance.day > 0  ) {
            ordersInInventory.Clear();
            foreach(GameObject order in GameManager.Instance.activeOrders){
                ordersInInventory.Add(order.GetComponent<RecipeInfo>().id);
            }
        }
    }
    
    /// <summary>
    /// Returns the live list of orderedBy strings, one per saved order.
    /// </summary>
    public List<string> GetOrdersInInventoryOrderedByInfo(List<string> defaultValue) {
        if(ordersInInventoryOrderedByInfo != null)
            return ordersInInventoryOrderedByInfo;

        return defaultValue;
    }

    /// <summary>
    /// Same walk and same day check as SetOrdersInInventory, so index i names the customer of order
    /// i.
    /// </summary>
    public void SetOrdersInInventoryOrderedByInfo() {
        if(GameManager.Instance.day > 0  ) {
            ordersInInventoryOrderedByInfo.Clear();
            foreach(GameObject order in GameManager.Instance.activeOrders){
                ordersInInventoryOrderedByInfo.Add(order.GetComponent<RecipeInfo>().orderedBy);
            }
        }
    }

    /// <summary>
    /// Ready flags line up with ordersInInventory by index, like the other order columns.
    /// </summary>
    public List<bool> GetOrdersInInventoryReadyStatus(List<bool> defaultValue) {
        if(ordersInInventoryReadyStatus != null)
            return ordersInInventoryReadyStatus;

        return defaultValue;
    }

    /// <summary>
    /// Copies RecipeInfo.isReady per active order under the usual day check.
    /// </summary>
    public void SetOrdersInInventoryReadyStatus() {
        if(GameManager.Instance.day > 0 ) {
            ordersInInventoryReadyStatus.Clear();
            foreach(GameObject order in GameManager.Instance.activeOrders){
                ordersInInventoryReadyStatus.Add(order.GetComponent<RecipeInfo>().isReady);
            }
        }
    }

    /// <summary>
    /// Returns the live float list of star ratings.
    /// </summary>
    public List<float> GetOrdersInInventoryStarRatingInfo(List<float> defaultValue) {
        if(ordersInInventoryStarRatingInfo != null)
            return ordersInInventoryStarRatingInfo;

        return defaultValue;
    }

    /// <summary>
    /// Copies each order's float starRating. These values are written using the culture set in
    /// WriteToJson.
    /// </summary>
    public void SetOrdersInInventoryStarRatingInfo() {
        if(GameManager.Instance.day > 0 ) {
            ordersInInventoryStarRatingInfo.Clear();
            foreach(GameObject order in GameManager.Instance.activeOrders){
                ordersInInventoryStarRatingInfo.Add(order.GetComponent<RecipeInfo>().starRating);
            }
        }
    }

    /// <summary>
    /// Returns the positional list in which 0 marks an empty spot.
    /// </summary>
    public List<int> GetShopUpgrades(List<int> defaultValue) {
        if(shopUpgrades != null)
            return shopUpgrades;

        return defaultValue;
    }

    /// <summary>
    /// Walks GameManager.shopUpgradeSpots in order when the day is above 0. For example, spots
    /// holding ids 5, nothing and 2 save as [5,0,2].
    /// </summary>
    public void SetShopUpgrades() {
        if(GameManager.Instance.day > 0  ) {
            shopUpgrades.Clear();
            foreach(GameObject slot in GameManager.Instance.shopUpgradeSpots){
                // Only the first child of a slot is read, and it must carry a ShopUpgradeInfo
                // component.
                if(slot.transform.childCount != 0) {
                    shopUpgrades.Add(slot.transform.GetChild(0).GetComponent<ShopUpgradeInfo>().id);
                } else {
                    // The 0 placeholder keeps index i matching spot i, so a reader can restore
                    // each spot to its own position.
                    shopUpgrades.Add(0);
                }
            }
        }
    }

    /// <summary>
    /// Returns the live positional list, with 0 in the same role as in GetShopUpgrades.
    /// </summary>
    public List<int> GetBasketAndPitchforkUpgrades(List<int> defaultValue) {
        if(basketAndPitchforkUpgrades != null)
            return basketAndPitchforkUpgrades;

        return defaultValue;
    }

    /// <summary>
    /// Unlike SetShopUpgrades, this runs whatever the day. It reads the id from a
    /// SanctuaryUpgradeInfo component on each occupied spot.
    /// </summary>
    public void SetBasketAndPitchforkUpgrades() {
        basketAndPitchforkUpgrades.Clear();
        foreach(GameObject slot in GameManager.Instance.basketAndPitchforkUpgradeSpots){
            if(slot.transform.childCount != 0) {
                // Only the first child of an occupied spot is read, mirroring SetShopUpgrades.
                basketAndPitchforkUpgrades.Add(slot.transform.GetChild(0).GetComponent<SanctuaryUpgradeInfo>().id);
            } else {
                basketAndPitchforkUpgrades.Add(0);
            }
        }
    }

    /// <summary>
    /// A saved 0 hex count returns the caller's default.
    /// </summary>
    public int GetNumOfThievesHexed(int defaultValue) {
        if(numOfThievesHexed != 0)
            return numOfThievesHexed;

        return defaultValue;
    }

    /// <summary>
    /// Overwrites rather than adds: the saved count becomes whatever GameManager holds at this
    /// moment.
    /// </summary>
    public void SetNumOfThievesHexed() => numOfThievesHexed = GameManager.Instance.numOfThievesHexed;

    public int GetNumOfFortunesTold(int defaultValue) {
        if(numOfFortunesTold != 0)
            return numOfFortunesTold;

        return defaultValue;
    }

    /// <summary>
    /// Like the other counter setters, this needs GameManager.Instance to exist when called.
    /// </summary>
    public void SetNumOfFortunesTold() => numOfFortunesTold = GameManager.Instance.numOfFortunesTold;
    
    public int GetNumOfOrdersDelivered(int defaultValue) {
        if(numOfOrdersDelivered != 0)
            return numOfOrdersDelivered;

        return defaultValue;
    }

    /// <summary>
    /// Plain copy; the delivered count is not reconciled with the order lists.
    /// </summary>
    public void SetNumOfOrdersDelivered() => numOfOrdersDelivered = GameManager.Instance.numOfOrdersDelivered;

    public int GetNumOfCrystalsMined(int defaultValue) {
        if(numOfCrystalsMined != 0)
            return numOfCrystalsMined;

        return defaultValue;
    }

    public void SetNumOfCrystalsMined() => numOfCrystalsMined = GameManager.Instance.numOfCrystalsMined;

    public int GetNumOfOdditiesFoundInTheLake(int defaultValue) {
        if(numOfOdditiesFoundInTheLake != 0)
            return numOfOdditiesFoundInTheLake;

        return defaultValue;
    }

    public void SetNumOfOdditiesFoundInTheLake() => numOfOdditiesFoundInTheLake = GameManager.Instance.numOfOdditiesFoundInTheLake;

    public int GetNumOfPlantsGrown(int defaultValue) {
        if(numOfPlantsGrown != 0)
            return numOfPlantsGrown;

        return defaultValue;
    }

    public void SetNumOfPlantsGrown() => numOfPlantsGrown = GameManager.Instance.numOfPlantsGrown;

    public int GetNumOfStainsCleaned(int defaultValue) {
        if(numOfStainsCleaned != 0)
            return numOfStainsCleaned;

        return defaultValue;
    }

    public void SetNumOfStainsCleaned() => numOfStainsCleaned = GameManager.Instance.numOfStainsCleaned;

    public int GetNumOfFamiliarsFed(int defaultValue) {
        if(numOfFamiliarsFed != 0)
            return numOfFamiliarsFed;

        return defaultValue;
    }

    public void SetNumOfFamiliarsFed() => numOfFamiliarsFed = GameManager.Instance.numOfFamiliarsFed;

    public int GetNumOfChaosRitualsPerformed(int defaultValue) {
        if(numOfChaosRitualsPerformed != 0)
            return numOfChaosRitualsPerformed;

        return defaultValue;
    }

    /// <summary>
    /// The three ritual counters are saved independently, one setter each.
    /// </summary>
    public void SetNumOfChaosRitualsPerformed() => numOfChaosRitualsPerformed = GameManager.Instance.numOfChaosRitualsPerformed;

    public int GetNumOfBalanceRitualsPerformed(int defaultValue) {
        if(numOfBalanceRitualsPerformed != 0)
            return numOfBalanceRitualsPerformed;

        return defaultValue;
    }

    public void SetNumOfBalanceRitualsPerformed() => numOfBalanceRitualsPerformed = GameManager.Instance.numOfBalanceRitualsPerformed;

    public int GetNumOfOrderRitualsPerformed(int defaultValue) {
        if(numOfOrderRitualsPerformed != 0)
            return numOfOrderRitualsPerformed;

        return defaultValue;
    }

    public void SetNumOfOrderRitualsPerformed() => numOfOrderRitualsPerformed = GameManager.Instance.numOfOrderRitualsPerformed;

    /// <summary>
    /// Returns the live list of potion names.
    /// </summary>
    public List<string> GetUnlockedPotions(List<string> defaultValue) {
        if(unlockedPotions != null)
            return unlockedPotions;

        return defaultValue;
    }

    /// <summary>
    /// Copies the strings one by one into this instance's own list under the day check. Later
    /// unlocks are not reflected until this runs again.
    /// </summary>
    public void SetUnlockedPotions() {
        if(GameManager.Instance.day > 0  ) {
            unlockedPotions.Clear();
            foreach(string potion in GameManager.Instance.unlockedPotions){
                unlockedPotions.Add(potion);
            }
        }
    }

    /// <summary>
    /// Returns the live seed id list, aligned by index with the bloom and watering lists.
    /// </summary>
    public List<int> GetPlantedSeedIds(List<int> defaultValue) {
        if(plantedSeedIds != null)
            return plantedSeedIds;

        return defaultValue;
    }

    /// <summary>
    /// Copies farmingManager.plantedSeedIds when the day is above 0.
    /// GameManager.Instance.farmingManager must be set for this to run.
    /// </summary>
    public void SetPlantedSeedIds() {
        if(GameManager.Instance.day > 0  ) {
            plantedSeedIds.Clear();
            foreach(int id in GameManager.Instance.farmingManager.plantedSeedIds){
                plantedSeedIds.Add(id);
            }
        }
    }

    /// <summary>
    /// Returns the live list of remaining bloom days.
    /// </summary>
    public List<int> GetDaysLeftToBloomInfo(List<int> defaultValue) {
        if(daysLeftToBloomInfo != null)
            return daysLeftToBloomInfo;

        return defaultValue;
    }

    /// <summary>
    /// Same copy pattern and day check as SetPlantedSeedIds, keeping the two lists the same length
    /// as their sources.
    /// </summary>
    public void SetDaysLeftToBloomInfo() {
        if(GameManager.Instance.day > 0  ) {
            daysLeftToBloomInfo.Clear();
            foreach(int days in GameManager.Instance.farmingManager.daysLeftToBloom){
                daysLeftToBloomInfo.Add(days);
            }
        }
    }

    /// <summary>
    /// Returns the live list of watered flags.
    /// </summary>
    public List<bool> GetIsWateredInfo(List<bool> defaultValue) {
        if(isWateredInfo != null)
            return isWateredInfo;

        return defaultValue;
    }

    /// <summary>
    /// Copies farmingManager.isWatered under the same day check as the other farming lists.
    /// </summary>
    public void SetIsWateredInfo() {
        if(GameManager.Instance.day > 0 ) {
            isWateredInfo.Clear();
            foreach(bool watered in GameManager.Instance.farmingManager.isWatered){
                isWateredInfo.Add(watered);
            }
        }
    }

    /// <summary>
    /// Returns the live upgrade id list.
    /// </summary>
    public List<int> GetUnlockedUpgrades(List<int> defaultValue) {
        if(unlockedUpgrades != null)
            return unlockedUpgrades;

        return defaultValue;
    }

    /// <summary>
    /// Copies GameManager.unlockedUpgrades element by element when the day is above 0.
    /// </summary>
    public void SetUnlockedUpgrades() {
        if(GameManager.Instance.day > 0  ) {
            unlockedUpgrades.Clear();
            foreach(int upgrade in GameManager.Instance.unlockedUpgrades){
                unlockedUpgrades.Add(upgrade);
            }
        }
    }

    /// <summary>
    /// Returns the live days-left column of the saved orders.
    /// </summary>
    public List<int> GetOrdersInInventoryDaysLeftInfo(List<int> defaultValue) {
        if(ordersInInventoryDaysLeftInfo != null)
            return ordersInInventoryDaysLeftInfo;

        return defaultValue;
    }

    /// <summary>
    /// Copies RecipeInfo.daysLeft for each active order under the day check.
    /// </summary>
    public void SetOrdersInInventoryDaysLeftInfo() {
        if(GameManager.Instance.day > 0  ) {
            ordersInInventoryDaysLeftInfo.Clear();
            foreach(GameObject order in GameManager.Instance.activeOrders){
                ordersInInventoryDaysLeftInfo.Add(order.GetComponent<RecipeInfo>().daysLeft);
            }
        }
    }

    /// <summary>
    /// Returns the live customer item id column.
    /// </summary>
    public List<int> GetOrdersInInventoryCustomerItemIdInfo(List<int> defaultValue) {
        if(ordersInInventoryCustomerItemIdInfo != null)
            return ordersInInventoryCustomerItemIdInfo;

        return defaultValue;
    }

    /// <summary>
    /// Copies RecipeInfo.customerItemId per order, in activeOrders order.
    /// </summary>
    public void SetOrdersInInventoryCustomerItemIdInfo() {
        if(GameManager.Instance.day > 0  ) {
            ordersInInventoryCustomerItemIdInfo.Clear();
            foreach(GameObject order in GameManager.Instance.activeOrders){
                ordersInInventoryCustomerItemIdInfo.Add(order.GetComponent<RecipeInfo>().customerItemId);
            }
        }
    }

    /// <summary>
    /// Returns the live gold-offered column.
    /// </summary>
    public List<int> GetOrdersInInventoryGoldOfferedInfo(List<int> defaultValue) {
        if(ordersInInventoryGoldOfferedInfo != null)
            return ordersInInventoryGoldOfferedInfo;

        return defaultValue;
    }

    /// <summary>
    /// Copies RecipeInfo.goldOffered per order under the usual day check.
    /// </summary>
    public void SetOrdersInInventoryGoldOfferedInfo() {
        if(GameManager.Instance.day > 0  ) {
            ordersInInventoryGoldOfferedInfo.Clear();
            foreach(GameObject order in GameManager.Instance.activeOrders){
                ordersInInventoryGoldOfferedInfo.Add(order.GetComponent<RecipeInfo>().goldOffered);
            }
        }
    }

    /// <summary>
    /// For example, with a stored false and a default of true this returns true; with a stored true
    /// it returns true whatever the default.
    /// </summary>
    public bool GetIsPotionJunkieMissing(bool defaultValue) {
        if(isPotionJunkieMissing)
            return isPotionJunkieMissing;

        return defaultValue;
    }

    /// <summary>
    /// Copies the live flag, including false, so the field can go back to false even though the
    /// getter never reports false on its own.
    /// </summary>
    public void SetIsPotionJunkieMissing() => isPotionJunkieMissing = GameManager.Instance.isPotionJunkieMissing;

    /// <summary>
    /// 0 days reads as unset and returns the default.
    /// </summary>
    public int GetHowLongWillThePotionJunkieBeMissing(int defaultValue) {
        if(howLongWillThePotionJunkieBeMissing != 0)
            return howLongWillThePotionJunkieBeMissing;

        return defaultValue;
    }

    /// <summary>
    /// Plain copy from GameManager; nothing here relates it to isPotionJunkieMissing.
    /// </summary>
    public void SetHowLongWillThePotionJunkieBeMissing() => howLongWillThePotionJunkieBeMissing = GameManager.Instance.howLongWillThePotionJunkieBeMissing;

    /// <summary>
    /// Same zero rule: a count of 0 days passed gives the caller's default.
    /// </summary>
    public int GetDaysPassedSincePotionJunkieWentMissing(int defaultValue) {
        if(daysPassedSincePotionJunkieWentMissing != 0)
            return daysPassedSincePotionJunkieWentMissing;

        return defaultValue;
    }

    /// <summary>
    /// Plain copy from GameManager.
    /// </summary>
    public void SetDaysPassedSincePotionJunkieWentMissing() => daysPassedSincePotionJunkieWentMissing = GameManager.Instance.daysPassedSincePotionJunkieWentMissing;

    /// <summary>
    /// Follows the usual zero-means-unset rule.
    /// </summary>
    public int GetNumOfOrdersAccepted(int defaultValue) {
        if(numOfOrdersAccepted != 0)
            return numOfOrdersAccepted;

        return defaultValue;
    }

    /// <summary>
    /// Plain copy of the accepted-orders count.
    /// </summary>
    public void SetNumOfOrdersAccepted() => numOfOrdersAccepted = GameManager.Instance.numOfOrdersAccepted;

    /// <summary>
    /// Returns the live column of per-order unique ids.
    /// </summary>
    public List<int> GetOrdersInInventoryUniqueOrderIdInfo(List<int> defaultValue) {
        if(ordersInInventoryUniqueOrderIdInfo != null)
            return ordersInInventoryUniqueOrderIdInfo;

        return defaultValue;
    }

    /// <summary>
    /// Copies RecipeInfo.uniqueOrderId per active order when the day is above 0.
    /// </summary>
    public void SetOrdersInInventoryUniqueOrderIdInfo() {
        if(GameManager.Instance.day > 0  ) {
            ordersInInventoryUniqueOrderIdInfo.Clear();
            foreach(GameObject order in GameManager.Instance.activeOrders){
                ordersInInventoryUniqueOrderIdInfo.Add(order.GetComponent<RecipeInfo>().uniqueOrderId);
            }
        }
    }

    /// <summary>
    /// Returns the live list of patch lock flags.
    /// </summary>
    public List<bool> GetIsFarmingPatchLockedInfo(List<bool> defaultValue) {
        if(isFarmingPatchLockedInfo != null)
            return isFarmingPatchLockedInfo;

        return defaultValue;
    }

    /// <summary>
    /// Copies farmingManager.isLocked under the day check.
    /// </summary>
    public void SetIsFarmingPatchLockedInfo() {
        if(GameManager.Instance.day > 0  ) {
            isFarmingPatchLockedInfo.Clear();
            foreach(bool locked in GameManager.Instance.farmingManager.isLocked){
                isFarmingPatchLockedInfo.Add(locked);
            }
        }
    }


    /// <summary>
    /// The default is optional and 0. Called with no argument, an unset id and a stored 0 both
    /// return 0.
    /// </summary>
    public int GetShopSignFrameId(int defaultValue = 0) {
        if(shopSignFrameId != 0)
            return shopSignFrameId;

        return defaultValue;
    }

    /// <summary>
    /// Takes the id straight from the caller. Passing 0 makes the getter fall back to its default
    /// again.
    /// </summary>
    public void SetShopSignFrameId(int signId) => shopSignFrameId = signId;
    /// <summary>
    /// Unlike the frame and icon getters, this one requires a default argument.
    /// </summary>
    public int GetShopSignTextureId(int defaultValue) {
        if(shopSignTextureId != 0)
            return shopSignTextureId;

        return defaultValue;
    }

    /// <summary>
    /// Stores the caller's id without reading GameManager.
    /// </summary>
    public void SetShopSignTextureId(int signId) => shopSignTextureId = signId;
    /// <summary>
    /// Optional default of 0, as for the frame id.
    /// </summary>
    public int GetShopSignIconId(int defaultValue = 0) {
        if(shopSignIconId != 0)
            return shopSignIconId;

        return defaultValue;
    }

    /// <summary>
    /// Stores the caller's icon id as is.
    /// </summary>
    public void SetShopSignIconId(int signId) => shopSignIconId = signId;

    /// <summary>
    /// Total brewed count, with the usual zero fallback.
    /// </summary>
    public int GetNumOfPotionsBrewed(int defaultValue) {
        if(numOfPotionsBrewed != 0)
            return numOfPotionsBrewed;

        return defaultValue;
    }

    /// <summary>
    /// Copies GameManager.numOfPotionsBrewed; it is not derived from the perfect-potion counters.
    /// </summary>
    public void SetNumOfPotionsBrewed() => numOfPotionsBrewed = GameManager.Instance.numOfPotionsBrewed;

    public int GetNumOfDangerousExperimentsBrewed(int defaultValue) {
        if(numOfDangerousExperimentsBrewed != 0)
            return numOfDangerousExperimentsBrewed;

        return defaultValue;
    }

    public void SetNumOfDangerousExperimentsBrewed() => numOfDangerousExperimentsBrewed = GameManager.Instance.numOfDangerousExperimentsBrewed;

    public int GetNumOfWandsCrafted(int defaultValue) {
        if(numOfWandsCrafted != 0)
            return numOfWandsCrafted;

        return defaultValue;
    }

    public void SetNumOfWandsCrafted() => numOfWandsCrafted = GameManager.Instance.numOfWandsCrafted;

    public int GetNumOfCustomerItemsEnchanted(int defaultValue) {
        if(numOfCustomerItemsEnchanted != 0)
            return numOfCustomerItemsEnchanted;

        return defaultValue;
    }

    public void SetNumOfCustomerItemsEnchanted() => numOfCustomerItemsEnchanted = GameManager.Instance.numOfCustomerItemsEnchanted;

    public int GetNumOfSlimeCatsRescued(int defaultValue) {
        if(numOfSlimeCatsRescued != 0)
            return numOfSlimeCatsRescued;

        return defaultValue;
    }

    public void SetNumOfSlimeCatsRescued() => numOfSlimeCatsRescued = GameManager.Instance.numOfSlimeCatsRescued;

    /// <summary>
    /// Returns the stored gift amount, or the default when it is 0.
    /// </summary>
    public int GetGiftAmount(int defaultValue) {
        if(giftAmount != 0)
            return giftAmount;

        return defaultValue;
    }

    /// <summary>
    /// Copies GameManager.giftAmount.
    /// </summary>
    public void SetGiftAmount() => giftAmount = GameManager.Instance.giftAmount;
    /// <summary>
    /// Returns the live value-only list of familiarity levels.
    /// </summary>
    public List<int> GetWitchFamiliarityLevels(List<int> defaultValue) {
        if(witchFamiliarityLevels != null)
            return witchFamiliarityLevels;

        return defaultValue;
    }

    /// <summary>
    /// Runs whatever the day. It keeps only the values of GameManager's pairs in enumeration order,
    /// so for example pairs (1,4) and (2,0) save as [4,0].
    /// </summary>
    public void SetWitchFamiliarityLevels() {
        witchFamiliarityLevels.Clear();
        // Values follow the source's enumeration order, so that order is the only thing tying each
        // level to its witch.
        foreach(KeyValuePair<int,int> witch in GameManager.Instance.witchFamiliarityLevels) {
            witchFamiliarityLevels.Add(witch.Value);
        }
    } 

    /// <summary>
    /// A saved total of 0 returns the caller's default.
    /// </summary>
    public int GetTotalFamiliarityLevel(int defaultValue) {
        if(totalFamiliarityLevel != 0)
            return totalFamiliarityLevel;

        return defaultValue;
    }

    /// <summary>
    /// Copies GameManager's total as a separate number from the per-witch list.
    /// </summary>
    public void SetTotalFamiliarityLevel() => totalFamiliarityLevel = GameManager.Instance.totalFamiliarityLevel;

     /// <summary>
     /// Returns the live column of coven-order flags.
     /// </summary>
     public List<bool> GetOrdersInInventoryIsCovenOrderInfo(List<bool> defaultValue) {
        if(ordersInInventoryIsCovenOrderInfo != null)
            return ordersInInventoryIsCovenOrderInfo;

        return defaultValue;
    }

    /// <summary>
    /// Has no day check, so it rebuilds even when GameManager's day is 0 or below, while the
    /// day-gated order setters leave their lists unchanged.
    /// </summary>
    public void SetOrdersInInventoryIsCovenOrderInfo() {
            ordersInInventoryIsCovenOrderInfo.Clear();
            foreach(GameObject order in GameManager.Instance.activeOrders){
                ordersInInventoryIsCovenOrderInfo.Add(order.GetComponent<RecipeInfo>().isCovenOrder);
            }
        
    }

    /// <summary>
    /// Returns the live list of unlockable ids.
    /// </summary>
    public List<int> GetUnlockedUnlockables(List<int> defaultValue) {
        if(unlockedUnlockables != null)
            return unlockedUnlockables;

        return defaultValue;
    }

    /// <summary>
    /// Reads UnlockablesManager.Instance, so that singleton must exist when this is called. There
    /// is no day check.
    /// </summary>
    public void SetUnlockedUnlockables() {
            unlockedUnlockables.Clear();
            foreach(int wand in UnlockablesManager.Instance.unlockedUnlockables){
                unlockedUnlockables.Add(wand);
            }
    }

    /// <summary>
    /// Returns the live list of wand names.
    /// </summary>
    public List<string> GetUnlockedWands(List<string> defaultValue) {
        if(unlockedWands != null)
            return unlockedWands;

        return defaultValue;
    }

    /// <summary>
    /// Copies GameManager.unlockedWands whatever the day.
    /// </summary>
    public void SetUnlockedWands() {
            unlockedWands.Clear();
            foreach(string wand in GameManager.Instance.unlockedWands){
                unlockedWands.Add(wand);
            }
    }

    /// <summary>
    /// Null and "" both return the caller's default.
    /// </summary>
    public string GetWaterBowlState(string defaultValue) {
        if(!string.IsNullOrEmpty(waterBowlState))
            return waterBowlState;

        return defaultValue;
    }

    /// <summary>
    /// A null or empty GameManager value makes the getter fall back to its default.
    /// </summary>
    public void SetWaterBowlState() => waterBowlState = GameManager.Instance.waterBowlState;

    /// <summary>
    /// Same null-or-empty fallback as GetWaterBowlState.
    /// </summary>
    public string GetDifficultyMode(string defaultValue) {
        if(!string.IsNullOrEmpty(difficultyMode))
            return difficultyMode;

        return defaultValue;
    }

    /// <summary>
    /// Copies GameManager.currentDifficultyMode.
    /// </summary>
    public void SetDifficultyMode() => difficultyMode = GameManager.Instance.currentDifficultyMode;

    public int GetNumOfPerfectLovePotionsBrewed(int defaultValue) {
        if(numOfPerfectLovePotionsBrewed != 0)
            return numOfPerfectLovePotionsBrewed;

        return defaultValue;
    }

    public void SetNumOfPerfectLovePotionsBrewed() => numOfPerfectLovePotionsBrewed = GameManager.Instance.numOfPerfectLovePotionsBrewed;

    public int GetNumOfPerfectLuckPotionsBrewed(int defaultValue) {
        if(numOfPerfectLuckPotionsBrewed != 0)
            return numOfPerfectLuckPotionsBrewed;

        return defaultValue;
    }

    public void SetNumOfPerfectLuckPotionsBrewed() => numOfPerfectLuckPotionsBrewed = GameManager.Instance.numOfPerfectLuckPotionsBrewed;

    public int GetNumOfPerfectHealthPotionsBrewed(int defaultValue) {
        if(numOfPerfectHealthPotionsBrewed != 0)
            return numOfPerfectHealthPotionsBrewed;

        return defaultValue;
    }

    public void SetNumOfPerfectHealthPotionsBrewed() => numOfPerfectHealthPotionsBrewed = GameManager.Instance.numOfPerfectHealthPotionsBrewed;

    /// <summary>
    /// The overall perfect count, separate from the love, luck and health counts above.
    /// </summary>
    public int GetNumOfPerfectPotionsBrewed(int defaultValue) {
        if(numOfPerfectPotionsBrewed != 0)
            return numOfPerfectPotionsBrewed;

        return defaultValue;
    }

    /// <summary>
    /// Plain copy from GameManager.numOfPerfectPotionsBrewed.
    /// </summary>
    public void SetNumOfPerfectPotionsBrewed() => numOfPerfectPotionsBrewed = GameManager.Instance.numOfPerfectPotionsBrewed;

    public int GetNumOfPoisonedItemsCleaned(int defaultValue) {
        if(numOfPoisonedItemsCleaned != 0)
            return numOfPoisonedItemsCleaned;

        return defaultValue;
    }

    public void SetNumOfPoisonedItemsCleaned() => numOfPoisonedItemsCleaned = GameManager.Instance.numOfPoisonedItemsCleaned;

    public int GetNumOfPoisonedItemsApplied(int defaultValue) {
        if(numOfPoisonedItemsApplied != 0)
            return numOfPoisonedItemsApplied;

        return defaultValue;
    }

    public void SetNumOfPoisonedItemsApplied() => numOfPoisonedItemsApplied = GameManager.Instance.numOfPoisonedItemsApplied;

    public int GetNumOfCoinsGainedFromCustomers(int defaultValue) {
        if(numOfCoinsGainedFromCustomers != 0)
            return numOfCoinsGainedFromCustomers;

        return defaultValue;
    }

    /// <summary>
    /// Copies the running coin total.
    /// </summary>
    public void SetNumOfCoinsGainedFromCustomers() => numOfCoinsGainedFromCustomers = GameManager.Instance.numOfCoinsGainedFromCustomers;

    public int GetNumOfShopUpgradesUnlocked(int defaultValue) {
        if(numOfShopUpgradesUnlocked != 0)
            return numOfShopUpgradesUnlocked;

        return defaultValue;
    }

    /// <summary>
    /// Copies the unlocked-upgrade count; it is not computed from shopUpgrades.
    /// </summary>
    public void SetNumOfShopUpgradesUnlocked() => numOfShopUpgradesUnlocked = GameManager.Instance.numOfShopUpgradesUnlocked;

    public int GetNumOfSanctuaryUpgradesUnlocked(int defaultValue) {
        if(numOfSanctuaryUpgradesUnlocked != 0)
            return numOfSanctuaryUpgradesUnlocked;

        return defaultValue;
    }

    public void SetNumOfSanctuaryUpgradesUnlocked() => numOfSanctuaryUpgradesUnlocked = GameManager.Instance.numOfSanctuaryUpgradesUnlocked;

    /// <summary>
    /// Only a stored true is returned; otherwise the default.
    /// </summary>
    public bool GetDidGiveGiftToWitch(bool defaultValue) {
        if(didGiveGiftToWitch)
            return didGiveGiftToWitch;

        return defaultValue;
    }

    /// <summary>
    /// Copies the live flag, including false.
    /// </summary>
    public void SetDidGiveGiftToWitch() => didGiveGiftToWitch = GameManager.Instance.didGiveGiftToWitch;

     /// <summary>
     /// Zero falls back to the caller's default.
     /// </summary>
     public int GetNumOfWandOrdersTakenFromCoven(int defaultValue) {
        if(numOfWandOrdersTakenFromCoven != 0)
            return numOfWandOrdersTakenFromCoven;

        return defaultValue;
    }

    /// <summary>
    /// Plain copy from GameManager.
    /// </summary>
    public void SetNumOfWandOrdersTakenFromCoven() => numOfWandOrdersTakenFromCoven = GameManager.Instance.numOfWandOrdersTakenFromCoven;

    /// <summary>
    /// Returns the live quest id list.
    /// </summary>
    public List<int> GetCompletedQuests(List<int> defaultValue) {
        if(completedQuests != null)
            return completedQuests;

        return defaultValue;
    }

    /// <summary>
    /// Clears and refills from GameManager.completedQuests with no day check.
    /// </summary>
    public void SetCompletedQuests() {
        completedQuests.Clear();
            foreach(int quest in GameManager.Instance.completedQuests){
                completedQuests.Add(quest);
            }
    }

    /// <summary>
    /// A stored true wins; a stored false gives the default.
    /// </summary>
    public bool GetDidUnlockCoven(bool defaultValue) {
        if(didUnlockCoven)
            return didUnlockCoven;

        return defaultValue;
    }

    /// <summary>
    /// Copies GameManager.didUnlockCoven.
    /// </summary>
    public void SetDidUnlockCoven() => didUnlockCoven = GameManager.Instance.didUnlockCoven;

     public bool GetDidShowMiddlerNotification(bool defaultValue) {
        if(didShowMiddlerNotification)
            return didShowMiddlerNotification;

        return defaultValue;
    }

    public void SetDidShowMiddlerNotification() => didShowMiddlerNotification = GameManager.Instance.didShowMiddlerNotification;

     public bool GetDidShowWitchNotification(bool defaultValue) {
        if(didShowWitchNotification)
            return didShowWitchNotification;

        return defaultValue;
    }

    public void SetDidShowWitchNotification() => didShowWitchNotification = GameManager.Instance.didShowWitchNotification;

     public bool GetDidShowLordNotification(bool defaultValue) {
        if(didShowLordNotification)
            return didShowLordNotification;

        return defaultValue;
    }

    public void SetDidShowLordNotification() => didShowLordNotification = GameManager.Instance.didShowLordNotification;

     public bool GetDidShowRoyalNotification(bool defaultValue) {
        if(didShowRoyalNotification)
            return didShowRoyalNotification;

        return defaultValue;
    }

    public void SetDidShowRoyalNotification() => didShowRoyalNotification = GameManager.Instance.didShowRoyalNotification;

    /// <summary>
    /// Returns the live list of witch ids.
    /// </summary>
    public List<int> GetUnlockedWitchesAtCoven(List<int> defaultValue) {
        if(unlockedWitchesAtCoven != null)
            return unlockedWitchesAtCoven;

        return defaultValue;
    }

    /// <summary>
    /// Copies plain ids with no day check; order follows GameManager's collection.
    /// </summary>
    public void SetUnlockedWitchesAtCoven() {
        unlockedWitchesAtCoven.Clear();
            foreach(int id in GameManager.Instance.unlockedWitchesAtCoven){
                unlockedWitchesAtCoven.Add(id);
            }
    }

    /// <summary>
    /// Returns the live value-only list of chat progress.
    /// </summary>
    public List<int> GetWitchChatProgresses(List<int> defaultValue) {
        if(witchChatProgresses != null)
            return witchChatProgresses;

        return defaultValue;
    }

    /// <summary>
    /// Keeps only the values of the int-to-int pairs, in enumeration order; for example, pairs
    /// (2,3) and (5,1) save as [3,1].
    /// </summary>
    public void SetWitchChatProgresses() {
        witchChatProgresses.Clear();
            foreach(KeyValuePair<int, int> id in GameManager.Instance.witchChatProgresses){
                witchChatProgresses.Add(id.Value);
            }
    }

    /// <summary>
    /// Returns the live list of completion flags.
    /// </summary>
    public List<bool> GetWitchCompletionInfoList(List<bool> defaultValue) {
        if(witchCompletionInfoList != null)
            return witchCompletionInfoList;

        return defaultValue;
    }

    /// <summary>
    /// Keeps only the bool values of the pairs, in enumeration order, like SetWitchChatProgresses.
    /// </summary>
    public void SetWitchCompletionInfoList() {
        witchCompletionInfoList.Clear();
            foreach(KeyValuePair<int, bool> value in GameManager.Instance.witchCompletionInfoList){
                witchCompletionInfoList.Add(value.Value);
            }
    }

     public bool GetDidShowWelcomeToCovenMessage(bool defaultValue) {
        if(didShowWelcomeToCovenMessage)
            return didShowWelcomeToCovenMessage;

        return defaultValue;
    }

    public void SetDidShowWelcomeToCovenMessage() => didShowWelcomeToCovenMessage = GameManager.Instance.didShowWelcomeToCovenMessage;

     public bool GetDidShowJunkieMessage(bool defaultValue) {
        if(didShowJunkieMessage)
            return didShowJunkieMessage;

        return defaultValue;
    }

    public void SetDidShowJunkieMessage() => didShowJunkieMessage = GameManager.Instance.didShowJunkieMessage;

     public bool GetDidShowShadyMessage(bool defaultValue) {
        if(didShowShadyMessage)
            return didShowShadyMessage;

        return defaultValue;
    }

    public void SetDidShowShadyMessage() => didShowShadyMessage = GameManager.Instance.didShowShadyMessage;

    public bool GetDidShowReturningCustomerMessage(bool defaultValue) {
        if(didShowReturningCustomerMessage)
            return didShowReturningCustomerMessage;

        return defaultValue;
    }

    public void SetDidShowReturningCustomerMessage() => didShowReturningCustomerMessage = GameManager.Instance.didShowReturningCustomerMessage;

    public bool GetDidShowRepLowMessage(bool defaultValue) {
        if(didShowRepLowMessage)
            return didShowRepLowMessage;

        return defaultValue;
    }

    public void SetDidShowRepLowMessage() => didShowRepLowMessage = GameManager.Instance.didShowRepLowMessage;

     public bool GetDidStartWithTutorial(bool defaultValue) {
        if(didStartWithTutorial)
            return didStartWithTutorial;

        return defaultValue;
    }

    /// <summary>
    /// Copies the live flag, so a false here is saved even though the getter reports false only
    /// through its default.
    /// </summary>
    public void SetDidStartWithTutorial() => didStartWithTutorial = GameManager.Instance.didStartWithTutorial;

     public bool GetDidDiscoverAllRecipesInDemo(bool defaultValue) {
        if(didDiscoverAllRecipesInDemo)
            return didDiscoverAllRecipesInDemo;

        return defaultValue;
    }

    public void SetDidDiscoverAllRecipesInDemo() => didDiscoverAllRecipesInDemo = GameManager.Instance.didDiscoverAllRecipesInDemo;

    public bool GetDidShowCovenUnlockedAlert(bool defaultValue) {
        if(didShowCovenUnlockedAlert)
            return didShowCovenUnlockedAlert;

        return defaultValue;
    }

    public void SetDidShowCovenUnlockedAlert() => didShowCovenUnlockedAlert = GameManager.Instance.didShowCovenUnlockedAlert;

    public bool GetDidShowInspectorMessage(bool defaultValue) {
        if(didShowInspectorMessage)
            return didShowInspectorMessage;

        return defaultValue;
    }

    public void SetDidShowInspectorMessage() => didShowInspectorMessage = GameManager.Instance.didShowInspectorMessage;

    /// <summary>
    /// Returns the live placer id list.
    /// </summary>
    public List<int> GetSanctuaryUpgrades(List<int> defaultValue) {
        if(sanctuaryUpgrades != null)
            return sanctuaryUpgrades;

        return defaultValue;
    }

    /// <summary>
    /// Runs whatever the day and records one id per placer object, with no empty case. List
    /// position matches placer order in GameManager.sanctuaryUpgradePlacers.
    /// </summary>
    public void SetSanctuaryUpgrades() {
            sanctuaryUpgrades.Clear();
            foreach(GameObject button in GameManager.Instance.sanctuaryUpgradePlacers){
                // Each placer must carry a SanctuaryUpgradePlacer component for its id to be read.
                sanctuaryUpgrades.Add(button.GetComponent<SanctuaryUpgradePlacer>().id);
            }
    }

    public bool GetDidShowSilhouetteMessage(bool defaultValue) {
        if(didShowSilhouetteMessage)
            return didShowSilhouetteMessage;

        return defaultValue;
    }

    /// <summary>
    /// Plain copy of the silhouette flag.
    /// </summary>
    public void SetDidShowSilhouetteMessage() => didShowSilhouetteMessage = GameManager.Instance.didShowSilhouetteMessage;

     public bool GetDidShowSanctuaryMessage(bool defaultValue) {
        if(didShowSanctuaryMessage)
            return didShowSanctuaryMessage;

        return defaultValue;
    }

    public void SetDidShowSanctuaryMessage() => didShowSanctuaryMessage = GameManager.Instance.didShowSanctuaryMessage;

      public bool GetDidShowEnchantmentMessage(bool defaultValue) {
        if(didShowEnchantmentMessage)
            return didShowEnchantmentMessage;

        return defaultValue;
    }

    public void SetDidShowEnchantmentMessage() => didShowEnchantmentMessage = GameManager.Instance.didShowEnchantmentMessage;

     public bool GetDidShowPoisonMessage(bool defaultValue) {
        if(didShowPoisonMessage)
            return didShowPoisonMessage;

        return defaultValue;
    }

    public void SetDidShowPoisonMessage() => didShowPoisonMessage = GameManager.Instance.didShowPoisonMessage;


    /// <summary>
    /// Returns true only if stored true; otherwise the caller's default.
    /// </summary>
    public bool GetDidGiveDangerousExperimentToPaladin(bool defaultValue) {
        if(didGiveDangerousExperimentToPaladin)
            return didGiveDangerousExperimentToPaladin;

        return defaultValue;
    }

    public void SetDidGiveDangerousExperimentToPaladin() => didGiveDangerousExperimentToPaladin = GameManager.Instance.didGiveDangerousExperimentToPaladin;

    public bool GetDidEnterTheCoven(bool defaultValue) {
        if(didEnterTheCoven)
            return didEnterTheCoven;

        return defaultValue;
    }

    public void SetDidEnterTheCoven() => didEnterTheCoven = GameManager.Instance.didEnterTheCoven;

    public bool GetDidMeetTheKing(bool defaultValue) {
        if(didMeetTheKing)
            return didMeetTheKing;

        return defaultValue;
    }

    public void SetDidMeetTheKing() => didMeetTheKing = GameManager.Instance.didMeetTheKing;

    public bool GetDidMeetTheQueen(bool defaultValue) {
        if(didMeetTheQueen)
            return didMeetTheQueen;

        return defaultValue;
    }

    public void SetDidMeetTheQueen() => didMeetTheQueen = GameManager.Instance.didMeetTheQueen;

    public bool GetDidBuildStatueOfTheGoddess(bool defaultValue) {
        if(didBuildStatueOfTheGoddess)
            return didBuildStatueOfTheGoddess;

        return defaultValue;
    }

    public void SetDidBuildStatueOfTheGoddess() => didBuildStatueOfTheGoddess = GameManager.Instance.didBuildStatueOfTheGoddess;

    public bool GetDidBeatDarkSpirit(bool defaultValue) {
        if(didBeatDarkSpirit)
            return didBeatDarkSpirit;

        return defaultValue;
    }

    /// <summary>
    /// Copies the flag from GameManager.
    /// </summary>
    public void SetDidBeatDarkSpirit() => didBeatDarkSpirit = GameManager.Instance.didBeatDarkSpirit;

    public bool GetDidGetGiftFromWitch(bool defaultValue) {
        if(didGetGiftFromWitch)
            return didGetGiftFromWitch;

        return defaultValue;
    }

    public void SetDidGetGiftFromWitch() => didGetGiftFromWitch = GameManager.Instance.didGetGiftFromWitch;

    public bool GetDidGivePotionToJunkie(bool defaultValue) {
        if(didGivePotionToJunkie)
            return didGivePotionToJunkie;

        return defaultValue;
    }

    public void SetDidGivePotionToJunkie() => didGivePotionToJunkie = GameManager.Instance.didGivePotionToJunkie;

    /// <summary>
    /// A count of 0 pets returns the caller's default.
    /// </summary>
    public int GetNumOfTimesFamiliarPet(int defaultValue) {
        if(numOfTimesFamiliarPet != 0)
            return numOfTimesFamiliarPet;

        return defaultValue;
    }

    /// <summary>
    /// Copies GameManager.numOfTimesFamiliarPet.
    /// </summary>
    public void SetNumOfTimesFamiliarPet() => numOfTimesFamiliarPet = GameManager.Instance.numOfTimesFamiliarPet;

    public bool GetDidShowCovenInvitation(bool defaultValue) {
        if(didShowCovenInvitation)
            return didShowCovenInvitation;

        return defaultValue;
    }

    public void SetDidShowCovenInvitation() => didShowCovenInvitation = GameManager.Instance.didShowCovenInvitation;

    public bool GetDidGiveDangerousExperimentToPotionJunkie(bool defaultValue) {
        if(didGiveDangerousExperimentToPotionJunkie)
            return didGiveDangerousExperimentToPotionJunkie;

        return defaultValue;
    }

    public void SetDidGiveDangerousExperimentToPotionJunkie() => didGiveDangerousExperimentToPotionJunkie = GameManager.Instance.didGiveDangerousExperimentToPotionJunkie;

    /// <summary>
    /// The relationship getters below share the bool rule: a stored true wins, and a stored false
    /// yields the default.
    /// </summary>
    public bool GetDidMaximizeRelationWithGoodWitch(bool defaultValue) {
        if(didMaximizeRelationWithGoodWitch)
            return didMaximizeRelationWithGoodWitch;

        return defaultValue;
    }

    /// <summary>
    /// Each relationship setter copies one GameManager bool, so all eleven must be called to save
    /// every relationship.
    /// </summary>
    public void SetDidMaximizeRelationWithGoodWitch() => didMaximizeRelationWithGoodWitch = GameManager.Instance.didMaximizeRelationWithGoodWitch;

    public bool GetDidMaximizeRelationWithBadWitch(bool defaultValue) {
        if(didMaximizeRelationWithBadWitch)
            return didMaximizeRelationWithBadWitch;

        return defaultValue;
    }

    public void SetDidMaximizeRelationWithBadWitch() => didMaximizeRelationWithBadWitch = GameManager.Instance.didMaximizeRelationWithBadWitch;

    public bool GetDidMaximizeRelationWithWildWitch(bool defaultValue) {
        if(didMaximizeRelationWithWildWitch)
            return didMaximizeRelationWithWildWitch;

        return defaultValue;
    }

    public void SetDidMaximizeRelationWithWildWitch() => didMaximizeRelationWithWildWitch = GameManager.Instance.didMaximizeRelationWithWildWitch;

    public bool GetDidMaximizeRelationWithShaman(bool defaultValue) {
        if(didMaximizeRelationWithShaman)
            return didMaximizeRelationWithShaman;

        return defaultValue;
    }

    public void SetDidMaximizeRelationWithShaman() => didMaximizeRelationWithShaman = GameManager.Instance.didMaximizeRelationWithShaman;

    public bool GetDidMaximizeRelationWithMystic(bool defaultValue) {
        if(didMaximizeRelationWithMystic)
            return didMaximizeRelationWithMystic;

        return defaultValue;
    }

    public void SetDidMaximizeRelationWithMystic() => didMaximizeRelationWithMystic = GameManager.Instance.didMaximizeRelationWithMystic;

    public bool GetDidMaximizeRelationWithLunarWitch(bool defaultValue) {
        if(didMaximizeRelationWithLunarWitch)
            return didMaximizeRelationWithLunarWitch;

        return defaultValue;
    }

    public void SetDidMaximizeRelationWithLunarWitch() => didMaximizeRelationWithLunarWitch = GameManager.Instance.didMaximizeRelationWithLunarWitch;

    public bool GetDidMaximizeRelationWithSolarWitch(bool defaultValue) {
        if(didMaximizeRelationWithSolarWitch)
            return didMaximizeRelationWithSolarWitch;

        return defaultValue;
    }

    public void SetDidMaximizeRelationWithSolarWitch() => didMaximizeRelationWithSolarWitch = GameManager.Instance.didMaximizeRelationWithSolarWitch;

    public bool GetDidMaximizeRelationWithBrewmistress(bool defaultValue) {
        if(didMaximizeRelationWithBrewmistress)
            return didMaximizeRelationWithBrewmistress;

        return defaultValue;
    }

    public void SetDidMaximizeRelationWithBrewmistress() => didMaximizeRelationWithBrewmistress = GameManager.Instance.didMaximizeRelationWithBrewmistress;

    public bool GetDidMaximizeRelationWithRitualist(bool defaultValue) {
        if(didMaximizeRelationWithRitualist)
            return didMaximizeRelationWithRitualist;

        return defaultValue;
    }

    public void SetDidMaximizeRelationWithRitualist() => didMaximizeRelationWithRitualist = GameManager.Instance.didMaximizeRelationWithRitualist;

    public bool GetDidMaximizeRelationWithTimekeeper(bool defaultValue) {
        if(didMaximizeRelationWithTimekeeper)
            return didMaximizeRelationWithTimekeeper;

        return defaultValue;
    }

    public void SetDidMaximizeRelationWithTimekeeper() => didMaximizeRelationWithTimekeeper = GameManager.Instance.didMaximizeRelationWithTimekeeper;

    public bool GetDidMaximizeRelationWithBookwormWitch(bool defaultValue) {
        if(didMaximizeRelationWithBookwormWitch)
            return didMaximizeRelationWithBookwormWitch;

        return defaultValue;
    }

    public void SetDidMaximizeRelationWithBookwormWitch() => didMaximizeRelationWithBookwormWitch = GameManager.Instance.didMaximizeRelationWithBookwormWitch;

    /// <summary>
    /// Same rule as the other ending flags.
    /// </summary>
    public bool GetDidShowSupremeWitchEnding(bool defaultValue) {
        if(didShowSupremeWitchEnding)
            return didShowSupremeWitchEnding;

        return defaultValue;
    }

    public void SetDidShowSupremeWitchEnding() => didShowSupremeWitchEnding = GameManager.Instance.didShowSupremeWitchEnding;

    public bool GetDidShowAllPotionsDiscoveredEnding(bool defaultValue) {
        if(didShowAllPotionsDiscoveredEnding)
            return didShowAllPotionsDiscoveredEnding;

        return defaultValue;
    }

    public void SetDidShowAllPotionsDiscoveredEnding() => didShowAllPotionsDiscoveredEnding = GameManager.Instance.didShowAllPotionsDiscoveredEnding;

    public bool GetDidShowAllWitchesMaxRelationEnding(bool defaultValue) {
        if(didShowAllWitchesMaxRelationEnding)
            return didShowAllWitchesMaxRelationEnding;

        return defaultValue;
    }

    /// <summary>
    /// Copies the flag from GameManager.
    /// </summary>
    public void SetDidShowAllWitchesMaxRelationEnding() => didShowAllWitchesMaxRelationEnding = GameManager.Instance.didShowAllWitchesMaxRelationEnding;

    /// <summary>
    /// A count of 0 returns the caller's default.
    /// </summary>
    public int GetNumOfSheepsWokenUp(int defaultValue) {
        if(numOfSheepsWokenUp != 0)
            return numOfSheepsWokenUp;

        return defaultValue;
    }

    /// <summary>
    /// Copies GameManager.numOfSheepsWokenUp.
    /// </summary>
    public void SetNumOfSheepsWokenUp() => numOfSheepsWokenUp = GameManager.Instance.numOfSheepsWokenUp;

    /// <summary>
    /// Optional default of 0, so a call with no argument returns 0 for an unset sprite.
    /// </summary>
    public int GetFamiliarSpriteId(int defaultValue = 0) {
        if(familiarSpriteId != 0)
            return familiarSpriteId;

        return defaultValue;
    }

    /// <summary>
    /// Stores the caller's sprite id. Passing 0 makes GetFamiliarSpriteId return its default again.
    /// </summary>
    public void SetFamiliarSpriteId(int spriteId) => familiarSpriteId = spriteId;
}
