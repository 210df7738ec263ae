/*
 * Runs the shop's customer arrivals: it fills empty counter slots on a repeating timer and stages
 * each arrival with tweens. OnEnable clears the slots, adjusts the thief weight and the spawn
 * interval from GameManager and Save state, and then schedules SpawnCustomer with InvokeRepeating.
 * SpawnCustomer tries the scripted visitors first (potion junkie, then shady customer or
 * inspector, then returning customer). Otherwise it takes a weighted pick from
 * customerProbabilities that skips types already on screen, and it may swap in a variant.
 * SpawnCustomerWithType places the prefab in a random free slot and sets up orders, tutorials, hex
 * targets and patience timers in tween completion callbacks. Awake builds the weight dictionary,
 * and Unity calls Awake before OnEnable on the same component, so the dictionary exists before
 * OnEnable writes the thief weight into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Prefab references act as type keys throughout: behaviour is chosen by comparing the customerType
/// argument against these fields, so a variant prefab only gets the setup of the branches that name
/// it.
/// </summary>
public class CustomerSpawner : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake with no check, so if more than one spawner wakes, the one whose Awake runs
    /// last is the one kept.
    /// </summary>
    public static CustomerSpawner Instance;

    /// <summary>
    /// These are weights, not strict percentages: the pick divides by the sum of the weights still
    /// eligible, so a sum other than 100 only triggers the warning in UpdateTotalProbability.
    /// </summary>
    [Header("Customer Spawn Probabilities")]
    [Range(0, 100)]
    [SerializeField] private int thiefProbability = 10;
    [Range(0, 100)][SerializeField] private int fortuneTellingCustomerProbability = 10;
    [Range(0, 100)][SerializeField] private int sleepingGuyProbability = 10;
    [Range(0, 100)][SerializeField] private int merchantProbability = 15;
    [Range(0, 100)][SerializeField] private int catInSlimeProbability = 10;
    /// <summary>
    /// Keyed by meanSpiritPrefab. Once it is picked, a second roll in SpawnCustomer may turn it
    /// into the dark, time or chain spirit.
    /// </summary>
    [Range(0, 100)][SerializeField] private int spiritProbability = 5;
    /// <summary>
    /// Weight for customerPrefab, the ordinary customer. IsCustomerTypePresent returns false for
    /// it, so several ordinary customers can stand at the counter at once.
    /// </summary>
    [Range(0, 100)][SerializeField] private int regularCustomerProbability = 40;

    /// <summary>
    /// Each variant chance is out of 100 and is rolled only after the weighted pick has chosen the
    /// base type.
    /// </summary>
    [Header("Variant Probabilities")]
    [Range(0, 100)][SerializeField] private int sleepingGuyDreamingVariantProbability = 25;
    /// <summary>
    /// Applies only from day 8. At the default of 80, rolls 0..79 on Random.Range(0, 100) give the
    /// hostile cat.
    /// </summary>
    [Range(0, 100)][SerializeField] private int catInSlimeHostileVariantProbability = 80;
    /// <summary>
    /// Has no initializer, so it is 0 unless set in the inspector, which leaves the time-spirit
    /// band empty. It is gated to day 8 and later.
    /// </summary>
    [Range(0, 100)][SerializeField] private int timeSpiritProbability;
    [Range(0, 100)][SerializeField] private int darkSpiritProbability = 10;
    /// <summary>
    /// Also 0 by default. Its band follows the dark and time bands and has no day gate.
    /// </summary>
    [Range(0, 100)][SerializeField] private int chainSpiritProbability;

    /// <summary>
    /// A slot counts as free when it has no children. Spawning parents the new customer under a
    /// free slot, so it stays occupied until the customer object is destroyed or moved.
    /// </summary>
    public List<Transform> customerSlots = new();
    public List<Sprite> customerSprites = new();

    /// <summary>
    /// The five sprite lists set the customer's tier in SpawnCustomerWithType. The spawned
    /// customer's Image sprite is checked against them in order (commoner, middler, witch, lord,
    /// royal), and the first list that contains it narrows the recipe pool.
    /// </summary>
    public List<Sprite> commonerCustomerSprites = new();
    public List<Sprite> middlerCustomerSprites = new();
    public List<Sprite> witchCustomerSprites = new();
    public List<Sprite> lordCustomerSprites = new();
    public List<Sprite> royalCustomerSprites = new();
    public List<SkeletonDataAsset> customerSkeletons = new();
    /// <summary>
    /// Instantiated under ChestArrowSpawnPoint with the returning-customer message, once per run
    /// that began with the tutorial.
    /// </summary>
    public GameObject arrowPrefab;
    
    /// <summary>
    /// Incremented each time a returning customer spawns. It is never reset in this component.
    /// </summary>
    public int returningCustomerCount;

    /// <summary>
    /// Passed to InvokeRepeating as the delay in seconds before the first SpawnCustomer call.
    /// </summary>
    public float initialDelay;
    /// <summary>
    /// Length in seconds of the scale-in tween. The bobbing tween of standard customers uses a
    /// quarter of it.
    /// </summary>
    [SerializeField] private float customerApproachDuration;
    /// <summary>
    /// Fade-in time of the customer's Order canvas group. Patience timers and hex targets wait for
    /// this fade to finish.
    /// </summary>
    [SerializeField] private float bubbleRevealDuration;
    /// <summary>
    /// Read once, in OnEnable, when InvokeRepeating is called. Changing it later does not alter the
    /// running repeat interval.
    /// </summary>
    public float customerSpawnRate;
    public float thiefInitialDelay;
    public float thiefStealingFrequency;

    #region Customer Prefabs

    /// <summary>
    /// The seven prefabs used as dictionary keys must all be assigned and distinct. The collection
    /// initializer calls Add, which throws on a null or repeated key.
    /// </summary>
    [Foldout("Customer Prefabs")] public GameObject customerPrefab;
    [Foldout("Customer Prefabs")] public GameObject meanSpiritPrefab;
    [Foldout("Customer Prefabs")] public GameObject darkSpiritPrefab;
    [Foldout("Customer Prefabs")] public GameObject timeSpiritPrefab;
    [Foldout("Customer Prefabs")] public GameObject chainSpiritPrefab;
    [Foldout("Customer Prefabs")] public GameObject thiefPrefab;
    [Foldout("Customer Prefabs")] public GameObject fortuneTellingCustomerPrefab;
    /// <summary>
    /// Not in the weighted dictionary. It only arrives through the returning-customer check in
    /// SpawnCustomer.
    /// </summary>
    [Foldout("Customer Prefabs")][SerializeField] private GameObject returningCustomerPrefab;
    [Foldout("Customer Prefabs")] public GameObject sleepingGuyPrefab;
    /// <summary>
    /// Replaces a sleeping-guy pick from day 22 on. It is tagged separately, which is why
    /// IsCustomerTypePresent checks both sheep tags.
    /// </summary>
    [Foldout("Customer Prefabs")][SerializeField] private GameObject sleepingGuyDreamingVariantPrefab;
    [Foldout("Customer Prefabs")] public GameObject merchantPrefab;
    [Foldout("Customer Prefabs")] public GameObject catInSlimePrefab;
    [Foldout("Customer Prefabs")][SerializeField] private GameObject catInSlimeHostileVariantPrefab;
    /// <summary>
    /// The junkie, shady customer and inspector are not weighted. They come only from the timed
    /// checks at the top of SpawnCustomer.
    /// </summary>
    [Foldout("Customer Prefabs")][SerializeField] private GameObject potionJunkiePrefab;
    [Foldout("Customer Prefabs")][SerializeField] private GameObject shadyCustomerPrefab;
    [Foldout("Customer Prefabs")][SerializeField] private GameObject inspectorPrefab;
    
    #endregion
    
    /// <summary>
    /// Maps each weighted prefab to its current weight. Awake fills it, OnValidate overwrites it,
    /// and OnEnable replaces the thief entry with the adjusted weight.
    /// </summary>
    private Dictionary<GameObject, int> customerProbabilities;
    /// <summary>
    /// Sum of all seven weights. In this component it only feeds the warning; the pick recomputes a
    /// sum over the eligible entries.
    /// </summary>
    private int totalProbability;

    private void Awake()
    {
        Instance = this;
        
        // Must run before OnEnable, which indexes the dictionary by thiefPrefab.
        InitializeCustomerProbabilities();
    }

    private void InitializeCustomerProbabilities()
    {
        // Seven entries. With the defaults they are 10, 10, 10, 15, 10, 40 and 5, which sum to
        // exactly 100, so no warning is logged at startup.
        customerProbabilities = new Dictionary<GameObject, int>
        {
            { thiefPrefab, thiefProbability },
            { fortuneTellingCustomerPrefab, fortuneTellingCustomerProbability },
            { sleepingGuyPrefab, sleepingGuyProbability },
            { merchantPrefab, merchantProbability },
            { catInSlimePrefab, catInSlimeProbability },
            { customerPrefab, regularCustomerProbability },
            { meanSpiritPrefab, spiritProbability }
        };
        // Recomputes the sum right after building the dictionary, so a misconfigured inspector
        // total is reported as soon as the scene starts.
        UpdateTotalProbability();
    }
    
    /// <summary>
    /// Only reports; nothing is rescaled. For example, ritual 6104 raises the default thief weight
    /// from 10 to 15, so this logs a total of 105% even though the pick still works on relative
    /// weights.
    /// </summary>
    private void UpdateTotalProbability()
    {
        totalProbability = customerProbabilities.Values.Sum();
        if (totalProbability != 100)
        {
            Debug.LogWarning(string.Format("Total customer spawn probability is {0}%, should be 100%", totalProbability));
        }
    }
    
    /// <summary>
    /// Before Awake the dictionary is null, so edits made outside play mode are skipped. In play
    /// mode this writes the raw thiefProbability, replacing any ritual or upgrade adjustment
    /// OnEnable applied.
    /// </summary>
    private void OnValidate() // Called whenever a serialized field is changed in the inspector
    {
        // Ensure the dictionary is updated when changes are made in the inspector
        if (customerProbabilities != null)
        {
            customerProbabilities[thiefPrefab] = thiefProbability;
            customerProbabilities[fortuneTellingCustomerPrefab] = fortuneTellingCustomerProbability;
            customerProbabilities[sleepingGuyPrefab] = sleepingGuyProbability;
            customerProbabilities[merchantPrefab] = merchantProbability;
            customerProbabilities[catInSlimePrefab] = catInSlimeProbability;
            customerProbabilities[customerPrefab] = regularCustomerProbability;
            customerProbabilities[meanSpiritPrefab] = spiritProbability;

            UpdateTotalProbability();
        }
    }
    
    /// <summary>
    /// Uses tag lookups on live objects, so a type counts as present while any active object
    /// carries its tag. Prefabs not listed here, such as the ordinary customer, always return false
    /// and can repeat.
    /// </summary>
    bool IsCustomerTypePresent(GameObject customerType)
    {
        // Check if a customer of the given type is already present
        if (customerType == thiefPrefab) return GameObject.FindGameObjectWithTag("Thief") != null;
        if (customerType == fortuneTellingCustomerPrefab) return GameObject.FindGameObjectWithTag("FortuneTellingCustomer") != null;
        // Both the normal and dreaming sheep block another sleeping-guy pick, so the dreaming
        // variant also keeps the base type out.
        if (customerType == sleepingGuyPrefab) return GameObject.FindGameObjectWithTag("SleepingSheep") != null || GameObject.FindGameObjectWithTag("DreamingSheep") != null;
        if (customerType == merchantPrefab) return GameObject.FindGameObjectWithTag("Merchant") != null;
        if (customerType == catInSlimePrefab) return GameObject.FindGameObjectWithTag("CatInSlime") != null;
        // A single Spirit tag blocks the whole spirit family whenever any Spirit-tagged object is
        // active.
        if (customerType == meanSpiritPrefab) return GameObject.FindGameObjectWithTag("Spirit") != null;

        return false;
    }

    /// <summary>
    /// Returns a prefab chosen by weight among types not already present, or null when nothing is
    /// eligible. Example with weights 10, 15 and 40: the total is 65 and the roll falls in 0..64. A
    /// roll of 20 passes the first cumulative bound of 10 and stops at 25, so the second type is
    /// chosen.
    /// </summary>
    GameObject GetValidCustomerToSpawn()
    {
        // Filters on presence first, so a type already at the counter gives its weight to the
        // others.
        var validKVPs = customerProbabilities.Where(kvp => !IsCustomerTypePresent(kvp.Key)).ToList();
        
        // Before day 4 the spirit entry is dropped entirely, not just skipped, so its weight is
        // also left out of the total.
        if (GameManager.Instance.day < 4)
        {
            validKVPs = validKVPs.Where(kvp => kvp.Key != meanSpiritPrefab).ToList();
        }

        if (!validKVPs.Any())
            return null;
            
        int totalValidProbability = validKVPs.Sum(kvp => kvp.Value);
        // The integer Random.Range excludes its maximum, so the roll lies in 0..total-1 and each
        // entry wins exactly as many roll values as its weight. A weight of 0 can never win.
        int roll = Random.Range(0, totalValidProbability);
        int cumulativeProbability = 0;

        // Walks the entries in the dictionary's enumeration order, adding each weight, and returns
        // the first entry whose running total exceeds the roll.
        foreach (var kvp in validKVPs)
        {
            cumulativeProbability += kvp.Value;
            if (roll < cumulativeProbability)
                return kvp.Key;
        }

        // Reached when every eligible weight is 0: Random.Range(0, 0) returns 0, and 0 < 0 fails
        // for every entry.
        return null;
    }
    
    /// <summary>
    /// Runs each time the component is enabled. It clears leftover customers, recomputes the thief
    /// weight and spawn interval, and starts the repeating spawn call.
    /// </summary>
    private void OnEnable()
    {
        // Only the first child of each customer slot is destroyed. Destroy is deferred to the end
        // of the frame, so these slots still count as occupied for the rest of this frame.
        foreach (Transform customerSlot in customerSlots)
        {
            if (customerSlot.childCount != 0)
            {
                Destroy(customerSlot.GetChild(0).gameObject);
            }
        }

        // All children of every target slot in GameManager are destroyed, unlike the customer
        // slots above.
        foreach (Transform customerTargetSlot in GameManager.Instance.customerTargetSlots)
        {
            if (customerTargetSlot.childCount != 0)
            {
                foreach (Transform child in customerTargetSlot)
                {
                    Destroy(child.gameObject);
                }
            }
        }

        // These changes start from the serialized field each time the component is enabled, and
        // the resulting thief weight is written into the dictionary used by the weighted pick.
        int thiefWeight = thiefProbability;
        // Integer arithmetic: the default 10 becomes 10 * 150 / 100 = 15.
        if (GameManager.Instance.activeRitualId == 6104)
            thiefWeight = (thiefWeight * 150) / 100;

        // Applied after the ritual boost. 15 becomes 15 * 50 / 100 = 7, with the remainder
        // truncated.
        if (GameManager.Instance.isProtectiveSpiritsUpgradeUsed)
            thiefWeight = (thiefWeight * 50) / 100;
        
        // Checked last, so this ritual zeroes the thief weight whatever the steps above produced,
        // and the cumulative pick then cannot choose the thief.
        if (GameManager.Instance.activeRitualId == 6304)
            thiefWeight = 0;

        // Only the thief entry is rewritten here. The other weights keep the values from Awake or
        // OnValidate.
        customerProbabilities[thiefPrefab] = thiefWeight;
        UpdateTotalProbability();

        // The charm upgrade and ritual 6103 set a 4-second interval, but the difficulty block
        // below runs afterwards and replaces it whenever the mode is Normal, Chill or Tough.
        if (GameManager.Instance.isCharmChimeUpgradeUsed)
            customerSpawnRate = 4;
        
        if (GameManager.Instance.activeRitualId == 6103)
            customerSpawnRate = 4;

        // The mode string is fetched again for each comparison. A mode other than these three
        // leaves the interval as set above or in the inspector.
        if (Save.instance.Game.GetDifficultyMode("Normal") == "Normal")
        {
            // A stored day of 0 is treated as day 1, so the formula starts from its day-1 value.
            int currentDay = Save.instance.Game.GetCurrentDay(0) == 0 ? 1 : Save.instance.Game.GetCurrentDay(0);
            // The interval shrinks by 0.15 s per day. Day 1 gives 10.5 s and day 10 gives 9.15 s.
            customerSpawnRate = (float)(10.65 - (currentDay * 0.15));
            // Floor of 7 s. Day 24 gives 7.05 s, and day 25 would give 6.9 s, so it is clamped to
            // 7.
            customerSpawnRate = customerSpawnRate >= 7 ? customerSpawnRate : 7;
        }

        else if (Save.instance.Game.GetDifficultyMode("Normal") == "Chill")
            customerSpawnRate = 13;

        else if (Save.instance.Game.GetDifficultyMode("Normal") == "Tough")
            customerSpawnRate = 5.5f;
        
        // Uses the interval computed above. Each tick calls SpawnCustomer, which may spawn nothing
        // if every slot is full or a dialogue box is up.
        InvokeRepeating(nameof(SpawnCustomer), initialDelay, customerSpawnRate);
    }
    
    /// <summary>
    /// One spawn attempt. The scripted visitors are tried in a fixed order, and each of them
    /// returns early, so at most one customer spawns per call.
    /// </summary>
    public void SpawnCustomer()
    {
        // The guard ensures at least one free slot, which SpawnCustomerWithType relies on to pick
        // an index. No one spawns while a dialogue box is showing.
        if (customerSlots.Where(slot => slot.childCount == 0).ToList().Count != 0 && !GameManager.Instance.isDisplayingDialogueBox)
        {
            // The junkie block below needs 60 or fewer seconds left on the shop timer, day 5 or
            // later, no junkie visit yet, and the junkie not marked missing. It also needs either
            // fewer unlocked potions than potion recipes, or all of them unlocked with the
            // dangerous experiment not yet given. In demo mode only recipes included in the demo
            // are counted.
            GameObject currentCustomerType;
            
            // Potion Junkie check
            if (GameObject.Find("Shop").GetComponent<ShopTimer>().remainingTime <= 60 &&
                GameManager.Instance.day >= 5 &&
                !GameManager.Instance.didPotionJunkieVisit &&
                !GameManager.Instance.isPotionJunkieMissing &&
                (((!DemoManager.instance.IsDemo() && GameManager.Instance.unlockedPotions.Count < GameManager.Instance.recipes.recipes.Where(recipe => recipe.Type == "Potion").Count()) ||
                  (DemoManager.instance.IsDemo() && GameManager.Instance.unlockedPotions.Count < GameManager.Instance.recipes.recipes.Where(recipe => recipe.Type == "Potion" && recipe.IncludedInDemo).Count())) ||
                 (((!DemoManager.instance.IsDemo() && GameManager.Instance.unlockedPotions.Count == GameManager.Instance.recipes.recipes.Where(recipe => recipe.Type == "Potion").Count()) ||
                   (DemoManager.instance.IsDemo() && GameManager.Instance.unlockedPotions.Count == GameManager.Instance.recipes.recipes.Where(recipe => recipe.Type == "Potion" && recipe.IncludedInDemo).Count())) &&
                  !GameManager.Instance.didGiveDangerousExperimentToPotionJunkie)))
            {
                // Shown once, and only on day 5 of a run that began with the tutorial. The flag
                // blocks later repeats.
                if (GameManager.Instance.didStartWithTutorial && GameManager.Instance.day == 5 && !GameManager.Instance.didShowJunkieMessage)
                {
                    Instantiate(GameManager.Instance.potionJunkieMessage, GameObject.Find("Shop").transform);
                    GameManager.Instance.didShowJunkieMessage = true;
                }
                
                // The junkie is spawned before the orders are linked, so the slot it takes is
                // already settled.
                SpawnCustomerWithType(potionJunkiePrefab);
                
                // Adds the first active order tagged Dangerous Experiment, if one exists, to the
                // orders this customer is asking for.
                if (GameManager.Instance.activeOrders.Where(order => order.CompareTag("Dangerous Experiment")).FirstOrDefault() != null)
                {
                    GameManager.Instance.currentlyAskedOrders.Add(GameManager.Instance.activeOrders.Where(order => order.CompareTag("Dangerous Experiment")).FirstOrDefault());
                }
                
                // Every active order whose recipeName is the literal "?????" is also marked as
                // asked for.
                GameManager.Instance.currentlyAskedOrders.AddRange(GameManager.Instance.activeOrders.Where(order => order.GetComponent<RecipeInfo>().recipeName == "?????"));

                // GameObject.Find only returns active objects, so the highlight is skipped while
                // the order selection panel is hidden.
                if (GameObject.Find("OrderSelectionPanel") != null)
                {
                    foreach (var order in GameManager.Instance.activeOrders.Where(order => order.GetComponent<RecipeInfo>().recipeName == "?????").ToList())
                    {
                        GameObject.Find("OrderSelectionPanel").GetComponent<OrderSelectionPanel>().FadeInCurrentOrder(order);
                    }
                    
                    GameObject.Find("OrderSelectionPanel").GetComponent<OrderSelectionPanel>().FadeInCurrentOrder(
                        GameManager.Instance.activeOrders.Where(order => order.CompareTag("Dangerous Experiment")).FirstOrDefault());
                }
                
                // This flag is part of the entry condition, so the junkie block does not run again
                // while it stays true.
                GameManager.Instance.didPotionJunkieVisit = true;
                return;
            }
            
            // Shady Customer check
            if (GameObject.Find("Shop").GetComponent<ShopTimer>().remainingTime <= 30 &&
                GameManager.Instance.activeOrders.Any(order => order.GetComponent<RecipeInfo>().id == 0) &&
                !GameManager.Instance.didShadyCustomerVisit)
            {
                // This block needs 30 or fewer seconds left, an active order whose RecipeInfo id
                // is 0, and no shady visit yet. A coin flip on Random.Range(0, 2) then picks the
                // shady customer (0) or the inspector (1).
                if (Random.Range(0, 2) == 0)
                {
                    // Each of the two visitors has its own one-time message flag, so both messages
                    // can appear across a run.
                    if (GameManager.Instance.didStartWithTutorial && !GameManager.Instance.didShowShadyMessage)
                    {
                        Instantiate(GameManager.Instance.shadyCustomerMessagePrefab, GameObject.Find("Shop").transform);
                        GameManager.Instance.didShowShadyMessage = true;
                    }
                    
                    SpawnCustomerWithType(shadyCustomerPrefab);
                }
                else
                {
                    if (GameManager.Instance.didStartWithTutorial && !GameManager.Instance.didShowInspectorMessage)
                    {
                        Instantiate(GameManager.Instance.inspectorMessagePrefab, GameObject.Find("Shop").transform);
                        GameManager.Instance.didShowInspectorMessage = true;
                    }
                    
                    SpawnCustomerWithType(inspectorPrefab);
                }

                // Either visitor asks for the first Dangerous Experiment order, looked up the same
                // way as for the junkie.
                GameManager.Instance.currentlyAskedOrders.Add(GameManager.Instance.activeOrders.Where(order => order.CompareTag("Dangerous Experiment")).FirstOrDefault());
                
                if (GameObject.Find("OrderSelectionPanel") != null)
                    GameObject.Find("OrderSelectionPanel").GetComponent<OrderSelectionPanel>().FadeInCurrentOrder(
                        GameManager.Instance.activeOrders.Where(order => order.CompareTag("Dangerous Experiment")).FirstOrDefault());
                
                // Set whichever visitor came, so only one of the pair can appear while the flag
                // holds.
                GameManager.Instance.didShadyCustomerVisit = true;
                return;
            }
            
            // Returning Customer check
            if (GameObject.FindGameObjectWithTag("ReturningCustomer") == null)
            {
                // Needs an active order that is ready, identified, not yet asked for, not a
                // Dangerous Experiment, and whose orderedBy is not a sprite name currently at the
                // counter. The 50% roll is only drawn when such an order exists, because && stops
                // at the first false operand.
                if (GameManager.Instance.activeOrders.Any(order => order.GetComponent<RecipeInfo>().isReady && order.GetComponent<RecipeInfo>().isIdentified && !order.GetComponent<RecipeInfo>().isAskedFor && !order.CompareTag("Dangerous Experiment") && !GameManager.Instance.currentCustomerSpriteNames.Contains(order.GetComponent<RecipeInfo>().orderedBy)) && Random.Range(0, 100) < 50)
                {
                    // Counted before spawning. The returning prefab copies its order from its
                    // Customer component's orderToDeliver in SpawnCustomerWithType.
                    returningCustomerCount++;
                    SpawnCustomerWithType(returningCustomerPrefab);
                    return;
                }
            }
            
            // Reached only when no scripted visitor spawned on this tick.
            currentCustomerType = GetValidCustomerToSpawn();

            // A null pick spawns nothing this tick. The sleeping guy becomes the dreaming variant
            // at sleepingGuyDreamingVariantProbability percent from day 22, and the cat becomes
            // hostile at catInSlimeHostileVariantProbability percent from day 8.
            if (currentCustomerType != null)
            {
                // Variants
                if (currentCustomerType == sleepingGuyPrefab && Random.Range(0, 100) < sleepingGuyDreamingVariantProbability && GameManager.Instance.day >= 22)
                    currentCustomerType = sleepingGuyDreamingVariantPrefab;
                else if (currentCustomerType == catInSlimePrefab && Random.Range(0, 100) < catInSlimeHostileVariantProbability && GameManager.Instance.day >= 8)
                    currentCustomerType = catInSlimeHostileVariantPrefab;
                else if (currentCustomerType == meanSpiritPrefab)
                {
                    // One roll sets the spirit bands: the dark spirit below darkSpiritProbability,
                    // then the time spirit for the next timeSpiritProbability points, then the chain
                    // spirit for the next chainSpiritProbability points. With dark 10 and time 0,
                    // rolls 0..9 give a dark spirit from day 15.
                    int rand = Random.Range(0, 100);
                    // A roll whose band is gated by day falls through to the mean spirit. For
                    // example, rand 5 on day 10 fails the dark check on the day, then fails both
                    // later checks because 5 is below darkSpiritProbability.
                    if (rand < darkSpiritProbability && GameManager.Instance.day >= 15)
                        currentCustomerType = darkSpiritPrefab;
                    else if (rand >= darkSpiritProbability && rand < darkSpiritProbability + timeSpiritProbability && GameManager.Instance.day >= 8)
                        currentCustomerType = timeSpiritPrefab;
                    else if (rand >= darkSpiritProbability + timeSpiritProbability && rand < darkSpiritProbability + timeSpiritProbability + chainSpiritProbability)
                        currentCustomerType = chainSpiritPrefab;
                }
                
                // The variant prefab is what gets passed on, so later branches must compare
                // against the variant fields to treat it specially.
                SpawnCustomerWithType(currentCustomerType);
            }
        }
    }

    /// <summary>
    /// Spawns the given prefab and stages its arrival by type. Callers must ensure a free slot
    /// exists; SpawnCustomer checks this before every call.
    /// </summary>
    public void SpawnCustomerWithType(GameObject customerType)
    {
        // Picks uniformly among free slots. The filtered list is built twice, but nothing changes
        // between the two builds, so the index is always within range.
        Transform spawnSlot = customerSlots.Where(slot => slot.childCount == 0).ToList()[Random.Range(0, customerSlots.Where(slot => slot.childCount == 0).ToList().Count)];
        // Parented to the slot, which is what marks the slot as occupied for later spawn checks.
        GameObject spawnedCustomer = Instantiate(customerType, spawnSlot);
        
        // A 50% chance, outside the tutorial, to schedule a stain on the counter. The integer
        // Random.Range(2, 5) gives a delay of 2, 3 or 4 seconds.
        if (Random.Range(0, 100) < 50 && !GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
        {
            GameObject.Find("StainSlots").GetComponent<StainSpawner>().Invoke("SpawnStain", Random.Range(2, 5));
        }
        
        // Every type except the cats, the thief and the four spirits takes this standard branch:
        // bob plus scale-in, with all setup deferred to the end of the scale tween.
        if (customerType != catInSlimePrefab && customerType != catInSlimeHostileVariantPrefab && customerType != thiefPrefab && customerType != meanSpiritPrefab && customerType != darkSpiritPrefab && customerType != timeSpiritPrefab && customerType != chainSpiritPrefab)
        {
            // Moves toward a height 0.25 above the spawner's own y, not the customer's, over a
            // quarter of the approach time. The ping-pong loop brings it back.
            LeanTween.moveY(spawnedCustomer, this.transform.position.y + 0.25f, (customerApproachDuration / 4)).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(2);
            // Scales to 1 over the approach time. Everything in the callback runs only after this
            // tween ends, so orders and timers appear once the customer has arrived.
            LeanTween.scale(spawnedCustomer, Vector3.one * 1f, customerApproachDuration).setOnComplete(() =>
            {
                // Not every prefab has an Order child, so every use of Order in this callback is
                // guarded.
                if (spawnedCustomer.transform.Find("Order") != null)
                {
                    spawnedCustomer.transform.Find("Order").gameObject.SetActive(true);
                }

                // New Recipe
                if (customerType == customerPrefab)
                {
                    // Rolled before the order appears, so stains cost reputation once per arriving
                    // customer of this kind.
                    CheckIfThereAreStainsOnTheCounter();
                    
                    // The recipe icon goes at sibling index 1 of the Order bubble, sized 135 by
                    // 135 and raised to local y 45. The returning customer uses y 10 instead.
                    GameObject recipeInstance = Instantiate(GameManager.Instance.recipePrefab, spawnedCustomer.transform.Find("Order"));
                    recipeInstance.transform.SetSiblingIndex(1);
                    recipeInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(135, 135);
                    recipeInstance.transform.localPosition = new Vector2(0, 45);

                    // In the tutorial, the first two accepted-order counts get fixed recipes by
                    // id, with the reject button disabled and a tutorial step shown.
                    if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled && GameManager.Instance.numOfOrdersAccepted == 0)
                    {
                        recipeInstance.GetComponent<RecipeInfo>().recipe = GameManager.Instance.recipes.GetRecipeById(4001);
                        spawnedCustomer.transform.Find("Order").Find("Reject").GetComponent<Button>().interactable = false;
                        
                        TutorialManager.Instance.ShowTutorial(9004);
                    }
                    
                    else if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled && GameManager.Instance.numOfOrdersAccepted == 1)
                    {
                        recipeInstance.GetComponent<RecipeInfo>().recipe = GameManager.Instance.recipes.GetRecipeById(4046);
                        spawnedCustomer.transform.Find("Order").Find("Reject").GetComponent<Button>().interactable = false;
                        
                        TutorialManager.Instance.ShowTutorial(9014);
                    }
                    
                    else
                    {
                        // Default pick. Because && binds tighter than ||, the demo pool holds
                        // unlocked demo potions plus unlocked demo wands. The full pool adds every
                        // Charm, Curse, Cleanse and Apply recipe with no unlock check. The tier
                        // blocks below may replace this choice.
                        recipeInstance.GetComponent<RecipeInfo>().recipe = DemoManager.instance.IsDemo() ? GameManager.Instance.recipes.recipes.Where(recipe => recipe.Type == "Potion" && recipe.IncludedInDemo && GameManager.Instance.unlockedPotions.Contains(recipe.Name) || recipe.Type == "Wand" && recipe.IncludedInDemo && GameManager.Instance.unlockedWands.Contains(recipe.Name)).ToList()[Random.Range(0, GameManager.Instance.recipes.recipes.Where(recipe => recipe.Type == "Potion" && recipe.IncludedInDemo && GameManager.Instance.unlockedPotions.Contains(recipe.Name) || recipe.Type == "Wand" && recipe.IncludedInDemo && GameManager.Instance.unlockedWands.Contains(recipe.Name)).ToList().Count)]
                            : GameManager.Instance.recipes.recipes.Where(recipe => (recipe.Type == "Potion" && GameManager.Instance.unlockedPotions.Contains(recipe.Name)) || (recipe.Type == "Wand" && GameManager.Instance.unlockedWands.Contains(recipe.Name)) || recipe.Type == "Charm" || recipe.Type == "Curse" || recipe.Type == "Cleanse" || recipe.Type == "Apply").ToList()[Random.Range(0, GameManager.Instance.recipes.recipes.Where(recipe => (recipe.Type == "Potion" && GameManager.Instance.unlockedPotions.Contains(recipe.Name)) || (recipe.Type == "Wand" && GameManager.Instance.unlockedWands.Contains(recipe.Name)) || recipe.Type == "Charm" || recipe.Type == "Curse" || recipe.Type == "Cleanse" || recipe.Type == "Apply").ToList().Count)];

                        // Tier overrides come from the sprite lists on the CustomerSpawner of the
                        // object named CustomerSlots. A sprite in none of the lists keeps the
                        // default pick above.
                        if (DemoManager.instance.IsDemo())
                        {
                            // Commoners
                            if (GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().commonerCustomerSprites.Contains(spawnedCustomer.GetComponent<Image>().sprite))
                            {
                                // Demo commoners get only unlocked tier-1 potions included in the
                                // demo.
                                recipeInstance.GetComponent<RecipeInfo>().recipe = GameManager.Instance.recipes.recipes.Where(recipe => recipe.Type == "Potion" && recipe.Tier == 1 && recipe.IncludedInDemo && GameManager.Instance.unlockedPotions.Contains(recipe.Name)).ToList()[Random.Range(0, GameManager.Instance.recipes.recipes.Where(recipe => recipe.Type == "Potion" && recipe.Tier == 1 && recipe.IncludedInDemo && GameManager.Instance.unlockedPotions.Contains(recipe.Name)).ToList().Count)];
                            }

                            // Middlers
                            else if (GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().middlerCustomerSprites.Contains(spawnedCustomer.GetComponent<Image>().sprite))
                            {
                                // The first middler shows a notification. It fades in over 0.5 s
                                // and its second child is tinted blue; witches, lords and royals
                                // use green.
                                if (!GameManager.Instance.didShowMiddlerNotification)
                                {
                                    GameObject newCustomersNotificationInstance = Instantiate(GameManager.Instance.newCustomersNotificationPrefab, GameObject.Find("Shop").transform);
                                    newCustomersNotificationInstance.GetComponent<CanvasGroup>().alpha = 0;
                                    LeanTween.alphaCanvas(newCustomersNotificationInstance.GetComponent<CanvasGroup>(), 1, 0.5f);
                                    newCustomersNotificationInstance.transform.GetChild(1).GetComponent<Image>().color = Color.blue;
                                    
                                    GameManager.Instance.didShowMiddlerNotification = true;
                                }
                                
                                // The filter accepts unlocked demo potions of tier 1 or 2. The
                                // count query repeats the same conditions, so the index stays
                                // within the filtered list.
                                recipeInstance.GetComponent<RecipeInfo>().recipe = GameManager.Instance.recipes.recipes.Where(recipe =>
                                {
                                    if (recipe.Type == "Potion" && (recipe.Tier == 1 || recipe.Tier == 2))
                                    {
                                        if (GameManager.Instance.unlockedPotions.Contains(recipe.Name))
                                        {
                                            return recipe.IncludedInDemo;
                                        }
                                    }

                                    return false;
                                }).ToList()[Random.Range(0, GameManager.Instance.recipes.recipes.Where(recipe => recipe.Type == "Potion" && (recipe.Tier == 1 || recipe.Tier == 2) && GameManager.Instance.unlockedPotions.Contains(recipe.Name) && recipe.IncludedInDemo).ToList().Count)];
                            }

                            // Witches
                            else if (GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().witchCustomerSprites.Contains(spawnedCustomer.GetComponent<Image>().sprite))
                            {
                                if (!GameManager.Instance.didShowWitchNotification)
                                {
                                    GameObject newCustomersNotificationInstance = Instantiate(GameManager.Instance.newCustomersNotificationPrefab, GameObject.Find("Shop").transform);
                                    newCustomersNotificationInstance.GetComponent<CanvasGroup>().alpha = 0;
                                    LeanTween.alphaCanvas(newCustomersNotificationInstance.GetComponent<CanvasGroup>(), 1, 0.5f);
                                    newCustomersNotificationInstance.transform.GetChild(1).GetComponent<Image>().color = Color.green;
                                    
                                    GameManager.Instance.didShowWitchNotification = true;
                                }
                                
                                // Demo witches get unlocked demo wands only. In the demo there are
                                // no lord or royal overrides, so those sprites keep the default
                                // pick.
                                recipeInstance.GetComponent<RecipeInfo>().recipe = GameManager.Instance.recipes.recipes.Where(recipe => recipe.Type == "Wand" && recipe.IncludedInDemo && GameManager.Instance.unlockedWands.Contains(recipe.Name)).ToList()[Random.Range(0, GameManager.Instance.recipes.recipes.Where(recipe => recipe.Type == "Wand" && recipe.IncludedInDemo && GameManager.Instance.unlockedWands.Contains(recipe.Name)).ToList().Count)];
                            }
                        }
                        
                        else
                        {
                            // Commoners
                            if (GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().commonerCustomerSprites.Contains(spawnedCustomer.GetComponent<Image>().sprite))
                            {
                                // Outside the demo, commoners draw from unlocked tier-1 potions.
                                recipeInstance.GetComponent<RecipeInfo>().recipe = GameManager.Instance.recipes.recipes.Where(recipe => recipe.Type == "Potion" && recipe.Tier == 1 && GameManager.Instance.unlockedPotions.Contains(recipe.Name)).ToList()[Random.Range(0, GameManager.Instance.recipes.recipes.Where(recipe => recipe.Type == "Potion" && recipe.Tier == 1 && GameManager.Instance.unlockedPotions.Contains(recipe.Name)).ToList().Count)];
                            }
                        
                            // Middlers
                            else if (GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().middlerCustomerSprites.Contains(spawnedCustomer.GetComponent<Image>().sprite))
                            {
                                if (!GameManager.Instance.didShowMiddlerNotification)
                                {
                                    GameObject newCustomersNotificationInstance = Instantiate(GameManager.Instance.newCustomersNotificationPrefab, GameObject.Find("Shop").transform);
                                    newCustomersNotificationInstance.GetComponent<CanvasGroup>().alpha = 0;
                                    LeanTween.alphaCanvas(newCustomersNotificationInstance.GetComponent<CanvasGroup>(), 1, 0.5f);
                                    newCustomersNotificationInstance.transform.GetChild(1).GetComponent<Image>().color = Color.blue;
                                    
                                    GameManager.Instance.didShowMiddlerNotification = true;
                                }
                                
                                // Same tier 1 or 2 rule as the demo middler, without the demo
                                // filter.
                                recipeInstance.GetComponent<RecipeInfo>().recipe = GameManager.Instance.recipes.recipes.Where(recipe =>
                                {
                                    if (recipe.Type == "Potion" && (recipe.Tier == 1 || recipe.Tier == 2))
                                    {
                                        return GameManager.Instance.unlockedPotions.Contains(recipe.Name);
                                    }

                                    return false;
                                }).ToList()[Random.Range(0, GameManager.Instance.recipes.recipes.Where(recipe => recipe.Type == "Potion" && (recipe.Tier == 1 || recipe.Tier == 2) && GameManager.Instance.unlockedPotions.Contains(recipe.Name)).ToList().Count)];
                            }
                        
                            // Witches
                            else if (GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().witchCustomerSprites.Contains(spawnedCustomer.GetComponent<Image>().sprite))
                            {
                                if (!GameManager.Instance.didShowWitchNotification)
                                {
                                    GameObject newCustomersNotificationInstance = Instantiate(GameManager.Instance.newCustomersNotificationPrefab, GameObject.Find("Shop").transform);
                                    newCustomersNotificationInstance.GetComponent<CanvasGroup>().alpha = 0;
                                    LeanTween.alphaCanvas(newCustomersNotificationInstance.GetComponent<CanvasGroup>(), 1, 0.5f);
                                    newCustomersNotificationInstance.transform.GetChild(1).GetComponent<Image>().color = Color.green;
                                    
                                    GameManager.Instance.didShowWitchNotification = true;
                                }
                                
                                // Outside the demo, witches draw from all unlocked wands.
                                recipeInstance.GetComponent<RecipeInfo>().recipe = GameManager.Instance.recipes.recipes.Where(recipe => recipe.Type == "Wand" && GameManager.Instance.unlockedWands.Contains(recipe.Name)).ToList()[Random.Range(0, GameManager.Instance.recipes.recipes.Where(recipe => recipe.Type == "Wand" && GameManager.Instance.unlockedWands.Contains(recipe.Name)).ToList().Count)];
                            }
                        
                            // Lords
                            else if (GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().lordCustomerSprites.Contains(spawnedCustomer.GetComponent<Image>().sprite))
                            {
                                if (!GameManager.Instance.didShowLordNotification)
                                {
                                    GameObject newCustomersNotificationInstance = Instantiate(GameManager.Instance.newCustomersNotificationPrefab, GameObject.Find("Shop").transform);
                                    newCustomersNotificationInstance.GetComponent<CanvasGroup>().alpha = 0;
                                    LeanTween.alphaCanvas(newCustomersNotificationInstance.GetComponent<CanvasGroup>(), 1, 0.5f);
                                    newCustomersNotificationInstance.transform.GetChild(1).GetComponent<Image>().color = Color.green;
                                    
                                    GameManager.Instance.didShowLordNotification = true;
                                }
                                
                                // Lords draw from unlocked tier-2 potions plus every Charm, Curse,
                                // Cleanse and Apply recipe, which have no unlock check.
                                recipeInstance.GetComponent<RecipeInfo>().recipe = GameManager.Instance.recipes.recipes.Where(recipe => (recipe.Type == "Potion" && recipe.Tier == 2 && GameManager.Instance.unlockedPotions.Contains(recipe.Name)) || recipe.Type == "Charm" || recipe.Type == "Curse"|| recipe.Type == "Cleanse"|| recipe.Type == "Apply").ToList()[Random.Range(0, GameManager.Instance.recipes.recipes.Where(recipe => (recipe.Type == "Potion" && recipe.Tier == 2 && GameManager.Instance.unlockedPotions.Contains(recipe.Name)) || recipe.Type == "Charm" || recipe.Type == "Curse" || recipe.Type == "Cleanse"|| recipe.Type == "Apply").ToList().Count)];
                            }
                        
                            // Royals
                            else if (GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().royalCustomerSprites.Contains(spawnedCustomer.GetComponent<Image>().sprite))
                            {
                                if (!GameManager.Instance.didShowRoyalNotification)
                                {
                                    GameObject newCustomersNotificationInstance = Instantiate(GameManager.Instance.newCustomersNotificationPrefab, GameObject.Find("Shop").transform);
                                    newCustomersNotificationInstance.GetComponent<CanvasGroup>().alpha = 0;
                                    LeanTween.alphaCanvas(newCustomersNotificationInstance.GetComponent<CanvasGroup>(), 1, 0.5f);
                                    newCustomersNotificationInstance.transform.GetChild(1).GetComponent<Image>().color = Color.green;
                                    
                                    GameManager.Instance.didShowRoyalNotification = true;
                                }
                                
                                // Royals draw from unlocked tier-3 potions plus the same four
                                // types with no unlock check.
                                recipeInstance.GetComponent<RecipeInfo>().recipe = GameManager.Instance.recipes.recipes.Where(recipe => (recipe.Type == "Potion" && recipe.Tier == 3 && GameManager.Instance.unlockedPotions.Contains(recipe.Name)) || recipe.Type == "Apply" || recipe.Type == "Cleanse" || recipe.Type == "Charm" || recipe.Type == "Curse").ToList()[Random.Range(0, GameManager.Instance.recipes.recipes.Where(recipe => (recipe.Type == "Potion" && recipe.Tier == 3 && GameManager.Instance.unlockedPotions.Contains(recipe.Name)) || recipe.Type == "Apply" || recipe.Type == "Cleanse" || recipe.Type == "Charm" || recipe.Type == "Curse").ToList().Count)];
                            }
                        }
                    }

                    // The integer Random.Range(-1, 4) adds -1 to 3 days. A MaxIngredientTier of 1
                    // with a roll of -1 gives 0, which the next line raises to the minimum of 1.
                    int daysLeft = recipeInstance.GetComponent<RecipeInfo>().recipe.MaxIngredientTier + Random.Range(-1, 4);
                    recipeInstance.GetComponent<RecipeInfo>().daysLeft = daysLeft >= 1 ? daysLeft : 1;
                    // The branch reads RecipeInfo.type, not recipe.Type. A wand offers price ×
                    // U(0.8, 2) × 1.4 × Tier, and anything else offers price × U(0.8, 2),
                    // truncated to int. For a price of 50 and a factor of 1.5: a potion gives 75,
                    // and a tier-2 wand gives 210.
                    recipeInstance.GetComponent<RecipeInfo>().goldOffered = recipeInstance.GetComponent<RecipeInfo>().type == "Wand" 
                        ? (int)(recipeInstance.GetComponent<RecipeInfo>().recipe.TotalIngredientPrice * Random.Range(0.8f, 2f) * 1.4f * recipeInstance.GetComponent<RecipeInfo>().recipe.Tier) 
                        : (int)(recipeInstance.GetComponent<RecipeInfo>().recipe.TotalIngredientPrice * Random.Range(0.8f, 2f));
                    // Adds the current day as flat gold, so the potion above offers 78 on day 3.
                    recipeInstance.GetComponent<RecipeInfo>().goldOffered += GameManager.Instance.day;
                    
                    // The customer's labels show the final clamped days and the gold including the
                    // day bonus.
                    spawnedCustomer.GetComponent<Customer>().dayText.text = recipeInstance.GetComponent<RecipeInfo>().daysLeft.ToString();
                    spawnedCustomer.GetComponent<Customer>().goldText.text = recipeInstance.GetComponent<RecipeInfo>().goldOffered.ToString();
                }

                // Returning Customer
                if (customerType == returningCustomerPrefab)
                {
                    // Once per tutorial run, an arrow points at the chest and a message explains
                    // returning customers.
                    if (GameManager.Instance.didStartWithTutorial && !GameManager.Instance.didShowReturningCustomerMessage)
                    {
                        Instantiate(arrowPrefab, GameObject.Find("ChestArrowSpawnPoint").transform);
                        Instantiate(GameManager.Instance.returningCustomerMessagePrefab, GameObject.Find("Shop").transform);
                        GameManager.Instance.didShowReturningCustomerMessage = true;
                    }
                    
                    CheckIfThereAreStainsOnTheCounter();
                    
                    // The returning customer's icon copies recipe, uniqueOrderId and
                    // customerItemId from its orderToDeliver, so it matches the existing order
                    // rather than rolling a new one.
                    GameObject recipeInstance = Instantiate(GameManager.Instance.recipePrefab, spawnedCustomer.transform.Find("Order"));
                    recipeInstance.transform.SetSiblingIndex(1);
                    recipeInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(135, 135);
                    recipeInstance.transform.localPosition = new Vector2(0, 10);
                    recipeInstance.GetComponent<RecipeInfo>().recipe = spawnedCustomer.GetComponent<Customer>().orderToDeliver.GetComponent<RecipeInfo>().recipe;
                    recipeInstance.GetComponent<RecipeInfo>().uniqueOrderId = spawnedCustomer.GetComponent<Customer>().orderToDeliver.GetComponent<RecipeInfo>().uniqueOrderId;
                    recipeInstance.GetComponent<RecipeInfo>().customerItemId = spawnedCustomer.GetComponent<Customer>().orderToDeliver.GetComponent<RecipeInfo>().customerItemId;

                    // The active order is found by uniqueOrderId and marked as asked for, linking
                    // this customer to that order.
                    GameManager.Instance.currentlyAskedOrders.Add(GameManager.Instance.activeOrders.Where(order => order.GetComponent<RecipeInfo>().uniqueOrderId == spawnedCustomer.GetComponent<Customer>().orderToDeliver.GetComponent<RecipeInfo>().uniqueOrderId).FirstOrDefault());

                    // Highlights the same order in the selection panel when the panel is active.
                    if (GameObject.Find("OrderSelectionPanel") != null)
                        GameObject.Find("OrderSelectionPanel").GetComponent<OrderSelectionPanel>().FadeInCurrentOrder(
                            GameManager.Instance.activeOrders.Where(order => order.GetComponent<RecipeInfo>().uniqueOrderId == spawnedCustomer.GetComponent<Customer>().orderToDeliver.GetComponent<RecipeInfo>().uniqueOrderId).FirstOrDefault());
                }

                // Fortune Teller
                if (customerType == fortuneTellingCustomerPrefab)
                {
                    // In the tutorial the fortune teller shows its tutorial step before the stain
                    // check.
                    if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
                    {
                        TutorialManager.Instance.ShowTutorial(9005);
                    }
                    
                    CheckIfThereAreStainsOnTheCounter();
                }

                // Sleeping Sheep
                if (customerType == sleepingGuyPrefab)
                {
                    // Compared against the base prefab only, so the dreaming variant gets neither
                    // this sound nor this tutorial step.
                    GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("SheepInitial").GetComponent<AudioSource>());

                    if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
                    {
                        TutorialManager.Instance.ShowTutorial(9011);
                    }
                }
                
                // Merchant
                if (customerType == merchantPrefab)
                {
                    // The floating ingredient is sized 75 by 75. setLoopPingPong without a count
                    // keeps it bobbing by 0.2 for as long as the object lives.
                    GameObject ingredientInstance = Instantiate(GameManager.Instance.ingredientPrefab, spawnedCustomer.transform.Find("IngredientSpawnSpot"));
                    ingredientInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(75, 75);
                    LeanTween.moveY(ingredientInstance, ingredientInstance.transform.position.y + 0.2f, 1).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();

                    // The tutorial merchant offers a fixed ingredient by id. Its disabled colour
                    // is set before the reject button is disabled, so the button shows that greyed
                    // look.
                    if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
                    {
                        ingredientInstance.GetComponent<IngredientInfo>().ingredient = GameManager.Instance.ingredients.GetIngredientById(2004);
                        
                        ColorBlock cb = spawnedCustomer.transform.Find("Order").Find("Reject").GetComponent<Button>().colors;
                        cb.disabledColor = new Color32(200, 200, 200, 128);
                        spawnedCustomer.transform.Find("Order").Find("Reject").GetComponent<Button>().colors = cb;
                        
                        spawnedCustomer.transform.Find("Order").Find("Reject").GetComponent<Button>().interactable = false;
                        
                        TutorialManager.Instance.ShowTutorial(9012);
                    }

                    else
                        ingredientInstance.GetComponent<IngredientInfo>().ingredient = DemoManager.instance.IsDemo() ? GameManager.Instance.ingredients.ingredients.Where(ingredient => ingredient.IncludedInDemo).ToList()[Random.Range(0, GameManager.Instance.ingredients.ingredients.Where(ingredient => ingredient.IncludedInDemo).ToList().Count)] : GameManager.Instance.ingredients.ingredients[Random.Range(0, GameManager.Instance.ingredients.ingredients.Count)];
                    
                    // Starts fully transparent and fades in over 0.5 s once the ingredient has
                    // been chosen.
                    ingredientInstance.GetComponent<CanvasGroup>().alpha = 0;
                    LeanTween.alphaCanvas(ingredientInstance.GetComponent<CanvasGroup>(), 1, 0.5f);
                    
                    // Multiplying before dividing keeps integer precision: a price of 40 with a
                    // roll of 90 gives 40 × 90 / 100 = 36.
                    int offeredAmount = ingredientInstance.GetComponent<IngredientInfo>().ingredient.Price * Random.Range(65, 121) / 100; // 65 - 120 %
                    spawnedCustomer.transform.Find("Order").Find("Offer").Find("PriceLabel").Find("PriceText").GetComponent<TMP_Text>().text = offeredAmount.ToString();

                    // A second ingredient copy fills the offer bubble at 135 by 135 and is given
                    // the same ingredient as the floating one.
                    GameObject offeredIngredientInstance = Instantiate(GameManager.Instance.ingredientPrefab, spawnedCustomer.transform.Find("Order").Find("Offer").Find("IngredientImage"));
                    offeredIngredientInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(135, 135);
                    
                    offeredIngredientInstance.GetComponent<IngredientInfo>().ingredient = ingredientInstance.GetComponent<IngredientInfo>().ingredient;
                    
                    // Called last, once the offer price text and the ingredient are both set.
                    spawnedCustomer.GetComponent<Merchant>().CheckIfPlayerCanAffordOfferedIngredient();
                }
                
                // Hostile Cat In Slime
                if (customerType == catInSlimeHostileVariantPrefab)
                {
                    spawnedCustomer.GetComponent<CatInSlime>().SpawnHexTarget();

                    if (!GameObject.Find("Wand").GetComponent<Wand>().isBeingHeld)
                    {
                        GameObject.Find("Wand").GetComponent<Coffee.UIEffects.UIEffect>().enabled = true;
                        GameObject.Find("Wand").GetComponent<Coffee.UIEffects.UIEffectTweener>().enabled = true;
                    }
                }

                // The bubble fades in after arrival. Work in this callback waits until the fade
                // has finished.
                if (spawnedCustomer.transform.Find("Order") != null)
                {
                    LeanTween.alphaCanvas(spawnedCustomer.transform.Find("Order").GetComponent<CanvasGroup>(), 1, bubbleRevealDuration).setOnComplete(() =>
                    {
                        // The patience countdown is switched on only for order-taking customers,
                        // and never in the tutorial. The fortune teller and the sheep get no
                        // patience timer here.
                        if (customerType == customerPrefab || customerType == returningCustomerPrefab || customerType == merchantPrefab || customerType == potionJunkiePrefab || customerType == shadyCustomerPrefab || customerType == inspectorPrefab)
                        {
                            if (!GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
                                spawnedCustomer.transform.Find("Order").Find("PatienceParent").Find("Patience").GetComponent<CustomerPatience>().enabled = true;
                        }
                        
                        if (customerType == thiefPrefab)
                        {
                            spawnedCustomer.GetComponent<Thief>().SpawnHexTarget();
                            
                            if (!GameObject.Find("Wand").GetComponent<Wand>().isBeingHeld)
                            {
                                GameObject.Find("Wand").GetComponent<Coffee.UIEffects.UIEffect>().enabled = true;
                                GameObject.Find("Wand").GetComponent<Coffee.UIEffects.UIEffectTweener>().enabled = true;
                            }
                            
                            if (GameManager.Instance.isMagicTrapUpgradeUsed && Random.Range(0, 10) < 8)
                            {
                                spawnedCustomer.GetComponent<Thief>().HexThief();
                            }
                        }

                        // The arrival sounds of the inspector, shady customer and junkie play
                        // after the bubble has faded in.
                        if (customerType == inspectorPrefab)
                        {
                            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("WardenInitial").GetComponent<AudioSource>());
                        }
                        
                        if (customerType == shadyCustomerPrefab)
                        {
                            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("ShadyCustomerInitial").GetComponent<AudioSource>());
                        }
                        
                        if (customerType == potionJunkiePrefab)
                        {
                            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("PotionJunkieInitial").GetComponent<AudioSource>());
                        }
                    });
                }
            });
        }
        
        // Cat In Slime
        else if (customerType == catInSlimePrefab || customerType == catInSlimeHostileVariantPrefab)
        {
            // Cats skip the bob and scale up to 1.3 instead of 1. All cat setup waits for the
            // scale tween to finish.
            LeanTween.scale(spawnedCustomer, Vector3.one * 1.3f, customerApproachDuration).setOnComplete(() =>
            {
                if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
                {
                    TutorialManager.Instance.ShowTutorial(9013);
                }
                
                // Only the hostile cat gets a hex target. The wand's effects are switched on to
                // draw attention to it unless the wand is already held.
                if (customerType == catInSlimeHostileVariantPrefab)
                {
                    spawnedCustomer.GetComponent<CatInSlime>().SpawnHexTarget();

                    if (!GameObject.Find("Wand").GetComponent<Wand>().isBeingHeld)
                    {
                        GameObject.Find("Wand").GetComponent<Coffee.UIEffects.UIEffect>().enabled = true;
                        GameObject.Find("Wand").GetComponent<Coffee.UIEffects.UIEffectTweener>().enabled = true;
                    }
                }
            });
        }

        // Thief
        else if (customerType == thiefPrefab)
        {
            // The thief appears at full size at once, with no scale tween.
            spawnedCustomer.transform.localScale = Vector3.one;

            // Plays the arrival sound right away, in contrast to ThiefInitial, which waits for the
            // bubble fade.
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("ThiefArrival").GetComponent<AudioSource>());
            // Track 0 plays Fx once. AddAnimation then queues idle to loop after it with no extra
            // delay.
            spawnedCustomer.transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "Fx", false);
            spawnedCustomer.transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.AddAnimation(0, "idle", true, 0);
                
            // The Order child is activated first, so the canvas group fade below has a visible
            // object to act on.
            if (spawnedCustomer.transform.Find("Order") != null)
            {
                spawnedCustomer.transform.Find("Order").gameObject.SetActive(true);
            }
            
            if (spawnedCustomer.transform.Find("Order") != null)
            {
                LeanTween.alphaCanvas(spawnedCustomer.transform.Find("Order").GetComponent<CanvasGroup>(), 1, bubbleRevealDuration).setOnComplete(() =>
                {
                    if (customerType == customerPrefab || customerType == returningCustomerPrefab || customerType == merchantPrefab || customerType == potionJunkiePrefab || customerType == shadyCustomerPrefab)
                    {
                        if (!GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
                            spawnedCustomer.transform.Find("Order").Find("PatienceParent").Find("Patience").GetComponent<CustomerPatience>().enabled = true;
                    }
                        
                    // Thief setup runs after the fade: initial sound, hex target, and wand
                    // highlight unless the wand is held.
                    if (customerType == thiefPrefab)
                    {
                        GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("ThiefInitial").GetComponent<AudioSource>());
                        spawnedCustomer.GetComponent<Thief>().SpawnHexTarget();
                        
                        if (!GameObject.Find("Wand").GetComponent<Wand>().isBeingHeld)
                        {
                            GameObject.Find("Wand").GetComponent<Coffee.UIEffects.UIEffect>().enabled = true;
                            GameObject.Find("Wand").GetComponent<Coffee.UIEffects.UIEffectTweener>().enabled = true;
                        }
                            
                        // With the magic trap upgrade, Random.Range(0, 10) < 8 hexes the thief at
                        // once in 8 of 10 cases.
                        if (GameManager.Instance.isMagicTrapUpgradeUsed && Random.Range(0, 10) < 8)
                        {
                            spawnedCustomer.GetComponent<Thief>().HexThief();
                        }
                    }
                });
            }

            // This tutorial step is shown immediately and does not wait for the bubble fade above.
            if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
            {
                TutorialManager.Instance.ShowTutorial(9009);
            }
        }
            
        // Spirits
        else if (customerType == meanSpiritPrefab || customerType == darkSpiritPrefab || customerType == timeSpiritPrefab || customerType == chainSpiritPrefab)
        {
            // Spirits only scale in. The dark spirit then dims the screen with a hex target, the
            // time spirit speeds up time, the chain spirit locks the chest, and the mean spirit
            // does nothing more here.
            LeanTween.scale(spawnedCustomer, Vector3.one * 1f, customerApproachDuration).setOnComplete(() =>
            {
                if (customerType == darkSpiritPrefab)
                {
                    Debug.Log("DARK SPIRIT ARRIVED");
                    // The hex target is spawned before the screen is dimmed.
                    spawnedCustomer.GetComponent<Spirit>().SpawnHexTarget();
                    spawnedCustomer.GetComponent<Spirit>().DimScreen();
                }

                else if (customerType == timeSpiritPrefab)
                {
                    spawnedCustomer.GetComponent<Spirit>().SpeedUpTime();
                }

                else if (customerType == chainSpiritPrefab)
                {
                    spawnedCustomer.GetComponent<Spirit>().LockChest();
                }
            });
        }
    }

    /// <summary>
    /// Each Stain-tagged object rolls separately, with a 10% chance to cost 1 reputation. With
    /// three stains that averages 0.3 reputation lost per call.
    /// </summary>
    void CheckIfThereAreStainsOnTheCounter()
    {
        // ToList takes a snapshot of the stains, so the loop is unaffected by stains added or
        // removed during the tweens it starts.
        foreach (var stain in GameObject.FindGameObjectsWithTag("Stain").ToList())
        {
            if (Random.Range(0, 100) < 10)
            {
                GameManager.Instance.reputationAmount -= 1;
                GameManager.Instance.UpdateReputationAmountText();
                
                // The -1 indicator is parented to the stain and sized 100 by 100. It rises to
                // local y 3 over 0.5 s and then fades and destroys itself.
                GameObject repChangeIndicatorInstance = Instantiate(GameManager.Instance.repChangeIndicatorInPlacePrefab, stain.transform);
                repChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "- 1";
                
                LeanTween.moveLocalY(repChangeIndicatorInstance, 3, 0.5f).setOnComplete(() =>
                {
                    repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                });
            }
        }
    }

    /// <summary>
    /// Costs 2 reputation with an 80% chance, but only when the familiar is awake and the tutorial
    /// is off. The roll is drawn only when both of those hold.
    /// </summary>
    void CheckIfTheFamiliarIsHungry()
    {
        if (!GameObject.Find("Familiar").GetComponent<FamiliarHunger>().isSleeping && !GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled && Random.Range(0, 100) < 80)
        {
            GameManager.Instance.reputationAmount -= 2;
            GameManager.Instance.UpdateReputationAmountText();
            
            // The -2 indicator appears at FamiliarRepChangeSpawnPoint at 1.25× scale. It rises to
            // local y 5 over 1.5 s and then fades and destroys itself.
            GameObject repChangeIndicatorInstance = Instantiate(GameManager.Instance.repChangeIndicatorInPlacePrefab, GameObject.Find("FamiliarRepChangeSpawnPoint").transform);
            repChangeIndicatorInstance.transform.localScale = Vector3.one * 1.25f;
            repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "- 2";
                
            LeanTween.moveLocalY(repChangeIndicatorInstance, 5, 1.5f).setOnComplete(() =>
            {
                repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            });
        }
    }
}
