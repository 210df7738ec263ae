/*
 * Sets up a shop customer's portrait, animation and hand-off items, and the setup depends on which
 * prefab the object was cloned from. For a new customer, Start picks a sprite from tiers weighted
 * by day, reputation and demo mode. For a returning customer, it takes the sprite of whoever
 * placed a ready order. In both cases it registers the sprite in GameManager's current-customer
 * lists so later spawns skip it, then loads a matching Spine skeleton and offsets it. AcceptOrder
 * and RejectOffer unregister the sprite and fade the object out. LeaveGold and LeaveIngredient
 * drop a reward into the slot chosen by the parent's trailing digit, and IncreaseFamiliarityLevel
 * raises a coven witch's level toward a cap of 12.
 */
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using TMPro;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Expects on the same object an Image and a FadeAndDestroyObject. It also expects a child named
/// "SkeletonGraphic (Customer)", a child "Order" whose second child carries the offer's RecipeInfo,
/// and a parent whose name ends in a slot digit.
/// </summary>
public class Customer : MonoBehaviour
{
    /// <summary>
    /// Pool the portrait is drawn from. The tier branches in Start either replace it outright or
    /// append to whatever the inspector left in it. If it ends up empty, Start falls back to
    /// commoners not already on screen.
    /// </summary>
    public List<Sprite> spritesToChooseFrom = new List<Sprite>();
    /// <summary>
    /// Only AcceptOrder sets this. Once it is true, both AcceptOrder and RejectOffer return without
    /// acting, so an accepted customer cannot be accepted a second time or rejected.
    /// </summary>
    private bool isOrderTaken;
    /// <summary>
    /// Order a returning customer comes to collect. Start chooses it and marks it isAskedFor, so no
    /// other returning customer picks the same one.
    /// </summary>
    public GameObject orderToDeliver;
    public GameObject orderWheelPrefab;
    public TMP_Text goldText;
    public TMP_Text dayText;


  
    /// <summary>
    /// Runs once after cloning. The branch is chosen by the clone's name, which Unity builds from
    /// the prefab name plus "(Clone)", so a renamed or scene-placed object runs neither branch.
    /// </summary>
    private void Start()
    {
        // New customer: choose a tier pool, then a sprite, then register the sprite and set up its
        // skeleton.
        if (gameObject.name == "Customer(Clone)")
        {
            // Demo mode uses reputation alone, in three bands. At reputation 0 or below no band
            // matches and the pool stays as serialized until the empty-pool fallback further down.
            if (DemoManager.instance.IsDemo())
            {
                if (GameManager.Instance.reputationAmount > 0 && GameManager.Instance.reputationAmount <= 60)
                {
                    // The lowest band assigns rather than appends. Every Except against
                    // currentCustomerSprites keeps a character already at the counter from
                    // appearing twice.
                    spritesToChooseFrom = GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                        .commonerCustomerSprites.Except(GameManager.Instance.currentCustomerSprites).ToList();
                }

                else if (GameManager.Instance.reputationAmount > 60 &&
                         GameManager.Instance.reputationAmount <= 85)
                {
                    // Random.Range with ints excludes its upper bound, so rolls run 0 to 99 and
                    // "<= 75" is a 76% chance of commoners. The other 24% draws only witches whose
                    // names are in unlockedWitchesAtCovenNames.
                    if (Random.Range(0, 100) <= 75)
                    {
                        spritesToChooseFrom.AddRange(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                            .commonerCustomerSprites.Except(GameManager.Instance.currentCustomerSprites).ToList());
                    }

                    else
                    {
                        // This witch pool can be empty when no coven witch is unlocked or all
                        // unlocked ones are on screen; the fallback after the tier logic then
                        // switches to commoners.
                        spritesToChooseFrom.AddRange(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                            .witchCustomerSprites
                            .Where(sprite => GameManager.Instance.unlockedWitchesAtCovenNames.Contains(sprite.name))
                            .Except(GameManager.Instance.currentCustomerSprites).ToList());
                    }
                }

                else if (GameManager.Instance.reputationAmount > 85)
                {
                    // Each else-if draws a new number, so the odds multiply. Commoners get 56%,
                    // middlers 44% × 81% ≈ 35.6%, and witches the remaining ≈ 8.4%.
                    if (Random.Range(0, 100) <= 55)
                    {
                        spritesToChooseFrom.AddRange(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                            .commonerCustomerSprites.Except(GameManager.Instance.currentCustomerSprites).ToList());
                    }

                    else if (Random.Range(0, 100) <= 80)
                    {
                        spritesToChooseFrom.AddRange(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                            .middlerCustomerSprites.Except(GameManager.Instance.currentCustomerSprites).ToList());
                    }

                    else
                    {
                        spritesToChooseFrom.AddRange(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                            .witchCustomerSprites
                            .Where(sprite => GameManager.Instance.unlockedWitchesAtCovenNames.Contains(sprite.name))
                            .Except(GameManager.Instance.currentCustomerSprites).ToList());
                    }
                }
            }
            else
            {
                // Full game: a band matches when either day or reputation reaches it, and bands
                // are tested from the highest down, so the higher of the two wins. A shared
                // boundary goes to the band tested first: day 36 lands here, and day 29 lands in
                // the 29–36 band rather than the 22–29 one.
                if (GameManager.Instance.day >= 36 || GameManager.Instance.reputationAmount > 800)
                {
                    // With chained fresh rolls the odds come to roughly commoner 6%, middler 94% ×
                    // 16% ≈ 15%, witch ≈ 32.4%, lord ≈ 33.1% and royal ≈ 13.5%.
                    if (Random.Range(0, 100) <= 5)
                    {
                        spritesToChooseFrom.AddRange(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                            .commonerCustomerSprites.Except(GameManager.Instance.currentCustomerSprites).ToList());
                    }
                    else if (Random.Range(0, 100) <= 15)
                    {
                        spritesToChooseFrom.AddRange(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                            .middlerCustomerSprites.Except(GameManager.Instance.currentCustomerSprites).ToList());
                    }
                    else if (Random.Range(0, 100) <= 40)
                    {
                        spritesToChooseFrom.AddRange(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                            .witchCustomerSprites
                            .Where(sprite => GameManager.Instance.unlockedWitchesAtCovenNames.Contains(sprite.name))
                            .Except(GameManager.Instance.currentCustomerSprites).ToList());
                    }
                    else if (Random.Range(0, 100) <= 70)
                    {
                        spritesToChooseFrom.AddRange(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                            .lordCustomerSprites.Except(GameManager.Instance.currentCustomerSprites).ToList());
                    }
                    else
                    {
                        spritesToChooseFrom.AddRange(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                            .royalCustomerSprites.Except(GameManager.Instance.currentCustomerSprites).ToList());
                    }
                }

                else if (GameManager.Instance.day >= 29 && GameManager.Instance.day <= 36 ||
                         GameManager.Instance.reputationAmount > 400 && GameManager.Instance.reputationAmount <= 800)
                {
                    // Chained the same way: commoner 6%, middler 94% × 36% ≈ 33.8%, witch ≈ 60.2%
                    // × 66% ≈ 39.7%, and lord the remaining ≈ 20.5%.
                    if (Random.Range(0, 100) <= 5)
                    {
                        spritesToChooseFrom.AddRange(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                            .commonerCustomerSprites.Except(GameManager.Instance.currentCustomerSprites).ToList());
                    }
                    else if (Random.Range(0, 100) <= 35)
                    {
                        spritesToChooseFrom.AddRange(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                            .middlerCustomerSprites.Except(GameManager.Instance.currentCustomerSprites).ToList());
                    }
                    else if (Random.Range(0, 100) <= 65)
                    {
                        spritesToChooseFrom.AddRange(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                            .witchCustomerSprites
                            .Where(sprite => GameManager.Instance.unlockedWitchesAtCovenNames.Contains(sprite.name))
                            .Except(GameManager.Instance.currentCustomerSprites).ToList());
                    }
                    else
                    {
                        spritesToChooseFrom.AddRange(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                            .lordCustomerSprites.Except(GameManager.Instance.currentCustomerSprites).ToList());
                    }
                }
                else if (GameManager.Instance.day >= 22 && GameManager.Instance.day <= 29 ||
                         GameManager.Instance.reputationAmount > 200 && GameManager.Instance.reputationAmount <= 400)
                {
                    // Odds here: commoner 11%, middler 89% × 56% ≈ 49.8%, witch ≈ 39.2% × 81% ≈
                    // 31.7%, and lord ≈ 7.4%.
                    if (Random.Range(0, 100) <= 10)
                    {
                        spritesToChooseFrom.AddRange(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                            .commonerCustomerSprites.Except(GameManager.Instance.currentCustomerSprites).ToList());
                    }
                    else if (Random.Range(0, 100) <= 55)
                    {
                        spritesToChooseFrom.AddRange(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                            .middlerCustomerSprites.Except(GameManager.Instance.currentCustomerSprites).ToList());
                    }
                    else if (Random.Range(0, 100) <= 80)
                    {
                        spritesToChooseFrom.AddRange(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                            .witchCustomerSprites
                            .Where(sprite => GameManager.Instance.unlockedWitchesAtCovenNames.Contains(sprite.name))
                            .Except(GameManager.Instance.currentCustomerSprites).ToList());
                    }
                    else
                    {
                        spritesToChooseFrom.AddRange(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                            .lordCustomerSprites.Except(GameManager.Instance.currentCustomerSprites).ToList());
                    }
                }

                else if (GameManager.Instance.day >= 15 && GameManager.Instance.day <= 22 ||
                         GameManager.Instance.reputationAmount > 85 && GameManager.Instance.reputationAmount <= 200)
                {
                    // Same three-way split as the demo's top band: commoner 56%, middler ≈ 35.6%,
                    // witch ≈ 8.4%.
                    if (Random.Range(0, 100) <= 55)
                    {
                        spritesToChooseFrom.AddRange(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                            .commonerCustomerSprites.Except(GameManager.Instance.currentCustomerSprites).ToList());
                    }
                    else if (Random.Range(0, 100) <= 80)
                    {
                        spritesToChooseFrom.AddRange(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                            .middlerCustomerSprites.Except(GameManager.Instance.currentCustomerSprites).ToList());
                    }
                    else
                    {
                        spritesToChooseFrom.AddRange(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                            .witchCustomerSprites
                            .Where(sprite => GameManager.Instance.unlockedWitchesAtCovenNames.Contains(sprite.name))
                            .Except(GameManager.Instance.currentCustomerSprites).ToList());
                    }
                }
                else if (GameManager.Instance.day >= 8 && GameManager.Instance.day <= 15 ||
                         GameManager.Instance.reputationAmount > 60 && GameManager.Instance.reputationAmount <= 85)
                {
                    // Same 76% commoner, 24% unlocked-witch split as the demo's middle band.
                    if (Random.Range(0, 100) <= 75)
                    {
                        spritesToChooseFrom.AddRange(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                            .commonerCustomerSprites.Except(GameManager.Instance.currentCustomerSprites).ToList());
                    }
                    else
                    {
                        spritesToChooseFrom.AddRange(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                            .witchCustomerSprites
                            .Where(sprite => GameManager.Instance.unlockedWitchesAtCovenNames.Contains(sprite.name))
                            .Except(GameManager.Instance.currentCustomerSprites).ToList());
                    }
                }
                else if (GameManager.Instance.day >= 1 && GameManager.Instance.day <= 8 ||
                         GameManager.Instance.reputationAmount > 0 && GameManager.Instance.reputationAmount <= 60)
                {

                    // This band replaces the pool instead of appending. Day 0 with reputation 0 or
                    // below matches no band at all, and the pool is left as serialized.
                    spritesToChooseFrom = GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                        .commonerCustomerSprites.Except(GameManager.Instance.currentCustomerSprites).ToList();
                }
            }

            // While the tutorial component is enabled and exactly one order has been accepted so
            // far, the portrait comes from the tutorial witch list instead of the tier pool.
            if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled &&
                GameManager.Instance.numOfOrdersAccepted == 1)
            {
                GetComponent<Image>().sprite = GameManager.Instance.tutorialWitchSprites[Random.Range(0, GameManager.Instance.tutorialWitchSprites.Count)];
            }
            else
            {
                // When the drawn tier has no eligible sprites, such as every unlocked coven witch
                // already at the counter, the commoner pool is used instead.
                if (spritesToChooseFrom.Count == 0)
                {
                    spritesToChooseFrom = GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                        .commonerCustomerSprites.Except(GameManager.Instance.currentCustomerSprites).ToList();
                }
                // Random.Range(0, Count) with ints yields an index from 0 to Count - 1.
                GetComponent<Image>().sprite =
                spritesToChooseFrom.ToList()[Random.Range(0, spritesToChooseFrom.ToList().Count)];
            }
            
            // These two lists are what the Except filters above and the orderedBy filter in the
            // returning branch check against. AcceptOrder and RejectOffer remove both entries
            // again.
            GameManager.Instance.currentCustomerSprites.Add(GetComponent<Image>().sprite);
            GameManager.Instance.currentCustomerSpriteNames.Add(GetComponent<Image>().sprite.name);

            // Takes the first skeleton asset whose name contains the sprite name. Because matching
            // is by substring, list order decides when several names contain it, and with no match
            // the asset is null.
            transform.Find("SkeletonGraphic (Customer)").GetComponent<SkeletonGraphic>().skeletonDataAsset =
                GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().customerSkeletons.Where(skeleton => skeleton.name.Contains(GetComponent<Image>().sprite.name)).FirstOrDefault();
            // Initialize(true) rebuilds the SkeletonGraphic, so it must come after the data asset
            // is assigned.
            transform.Find("SkeletonGraphic (Customer)").GetComponent<SkeletonGraphic>().Initialize(true);

            #region SpriteSpecificPositions
            
            // Per-character horizontal offsets for the skeleton. The y value is -350 in every
            // case, and sprites not listed keep the prefab's own local position.
            if (GetComponent<Image>().sprite.name == "uncle")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-40, -350);
            }

            if (GetComponent<Image>().sprite.name == "boy1")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-30, -350);
            }
            if (GetComponent<Image>().sprite.name == "auntie")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(20, -350);
            }
            if (GetComponent<Image>().sprite.name == "girl2")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(25, -350);
            }
            if (GetComponent<Image>().sprite.name == "boy2")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(30, -350);
            }
            if (GetComponent<Image>().sprite.name == "bard")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(60, -350);
            }
            if (GetComponent<Image>().sprite.name == "catgirl")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-25, -350);
            }
            if (GetComponent<Image>().sprite.name == "orc")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-25, -350);
                // The orc is the only character whose scale is also changed.
                transform.Find("SkeletonGraphic (Customer)").localScale = new Vector3(0.19f, 0.19f, 0.19f);
            }
            if (GetComponent<Image>().sprite.name == "girl3")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-30, -350);
            }
            if (GetComponent<Image>().sprite.name == "lunar_witch")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-35, -350);
            }
            if (GetComponent<Image>().sprite.name == "good_witch")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-30, -350);
            }
            if (GetComponent<Image>().sprite.name == "timekeeper")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(30, -350);
            }
            if (GetComponent<Image>().sprite.name == "shaman")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-25, -350);
            }
            if (GetComponent<Image>().sprite.name == "brewmistress")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-10, -350);
            }
            if (GetComponent<Image>().sprite.name == "bookworm_witch")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-30, -350);
            }
            if (GetComponent<Image>().sprite.name == "solar_witch")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-17.5f, -350);
            }
            if (GetComponent<Image>().sprite.name == "ritualist")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(30, -350);
            }
            if (GetComponent<Image>().sprite.name == "fashionista")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-27.5f, -350);
            }
            if (GetComponent<Image>().sprite.name == "doctor")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(30, -350);
            }
            if (GetComponent<Image>().sprite.name == "chef")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-10, -350);
            }
            if (GetComponent<Image>().sprite.name == "queen")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-17.5f, -350);
                // Meeting the queen and meeting the king each set a flag, and whichever arrives
                // second grants Achievement30. Only the new-customer branch sets these flags; the
                // returning branch does not.
                GameManager.Instance.didMeetTheQueen = true;
                if(GameManager.Instance.didMeetTheKing)
                {
                    SteamAchievementManager.Instance.Achieve("Achievement30");
                }
            }
            if (GetComponent<Image>().sprite.name == "bodyguard")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(17.5f, -350);
            }
            if (GetComponent<Image>().sprite.name == "king")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(0, -350);
                GameManager.Instance.didMeetTheKing = true;
                if(GameManager.Instance.didMeetTheQueen)
                {
                    SteamAchievementManager.Instance.Achieve("Achievement30");
                }
            }

            #endregion
          
        }
        
        // Returning customer: collects a finished order and takes on the look of the character who
        // placed it.
        if (gameObject.name == "ReturningCustomer(Clone)")
        {
            // Candidates are orders that are ready, identified, not already claimed, not tagged
            // "Dangerous Experiment", and whose orderer is not currently at the counter. The
            // filter runs twice, once for the list and once for its Count, and a random index
            // picks one. At least one candidate must exist, since Range(0, 0) gives 0 and indexing
            // an empty list throws.
            orderToDeliver = GameManager.Instance.activeOrders
                .Where(order => order.GetComponent<RecipeInfo>().isReady
                                && order.GetComponent<RecipeInfo>().isIdentified
                                && !order.GetComponent<RecipeInfo>().isAskedFor
                                && !order.CompareTag("Dangerous Experiment") 
                                && !GameManager.Instance.currentCustomerSpriteNames.Contains(order.GetComponent<RecipeInfo>()
                                    .orderedBy)).ToList()[Random
                    .Range(0, GameManager.Instance.activeOrders
                        .Where(order => order.GetComponent<RecipeInfo>().isReady
                                        && order.GetComponent<RecipeInfo>().isIdentified
                                        && !order.GetComponent<RecipeInfo>().isAskedFor
                                        && !order.CompareTag("Dangerous Experiment") 
                                        && !GameManager.Instance.currentCustomerSpriteNames.Contains(order.GetComponent<RecipeInfo>()
                                            .orderedBy)).ToList().Count)];
            // AcceptOrder wrote orderedBy as the sprite name lowercased with spaces turned into
            // underscores. This exact-name match therefore finds the sprite again only when its
            // name already has that form; otherwise the result is null.
            GetComponent<Image>().sprite = GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>()
                .customerSprites.Where(sprite => sprite.name == orderToDeliver.GetComponent<RecipeInfo>().orderedBy)
                .FirstOrDefault();
            // Registered like a new customer, so the same character does not also spawn as a new
            // customer while this one waits.
            GameManager.Instance.currentCustomerSprites.Add(GetComponent<Image>().sprite);
            GameManager.Instance.currentCustomerSpriteNames.Add(GetComponent<Image>().sprite.name);
            
            transform.Find("SkeletonGraphic (Customer)").GetComponent<SkeletonGraphic>().skeletonDataAsset =
                GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().customerSkeletons.Where(skeleton => skeleton.name.Contains(GetComponent<Image>().sprite.name)).FirstOrDefault();
            transform.Find("SkeletonGraphic (Customer)").GetComponent<SkeletonGraphic>().Initialize(true);
            // Claiming the order here removes it from the candidate filter of later returning
            // customers.
            orderToDeliver.GetComponent<RecipeInfo>().isAskedFor = true;
            
            #region SpriteSpecificPositions

            // Same offsets as the new-customer branch, so any change to one table needs the same
            // change in the other.
            if (GetComponent<Image>().sprite.name == "uncle")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-40, -350);
            }

            if (GetComponent<Image>().sprite.name == "boy1")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-30, -350);
            }
            if (GetComponent<Image>().sprite.name == "auntie")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(20, -350);
            }
            if (GetComponent<Image>().sprite.name == "girl2")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(25, -350);
            }
            if (GetComponent<Image>().sprite.name == "boy2")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(30, -350);
            }
            if (GetComponent<Image>().sprite.name == "bard")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(60, -350);
            }
            if (GetComponent<Image>().sprite.name == "catgirl")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-25, -350);
            }
            if (GetComponent<Image>().sprite.name == "orc")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-25, -350);
                transform.Find("SkeletonGraphic (Customer)").localScale = new Vector3(0.19f, 0.19f, 0.19f);
            }
            if (GetComponent<Image>().sprite.name == "girl3")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-30, -350);
            }
            if (GetComponent<Image>().sprite.name == "lunar_witch")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-35, -350);
            }
            if (GetComponent<Image>().sprite.name == "good_witch")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-30, -350);
            }
            if (GetComponent<Image>().sprite.name == "timekeeper")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(30, -350);
            }
            if (GetComponent<Image>().sprite.name == "shaman")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-25, -350);
            }
            if (GetComponent<Image>().sprite.name == "brewmistress")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-10, -350);
            }
            if (GetComponent<Image>().sprite.name == "bookworm_witch")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-30, -350);
            }
            if (GetComponent<Image>().sprite.name == "solar_witch")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-17.5f, -350);
            }
            if (GetComponent<Image>().sprite.name == "ritualist")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(30, -350);
            }
            if (GetComponent<Image>().sprite.name == "fashionista")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-27.5f, -350);
            }
            if (GetComponent<Image>().sprite.name == "doctor")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(30, -350);
            }
            if (GetComponent<Image>().sprite.name == "chef")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-10, -350);
            }
            if (GetComponent<Image>().sprite.name == "queen")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(-17.5f, -350);
            }
            if (GetComponent<Image>().sprite.name == "bodyguard")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(17.5f, -350);
            }
            if (GetComponent<Image>().sprite.name == "king")
            {
                transform.Find("SkeletonGraphic (Customer)").localPosition = new Vector2(0, -350);
            }

            #endregion
        }
    }
    
    /// <summary>
    /// Turns the offer on the counter into a placed order. It copies recipe, deadline, gold and
    /// item id from the displayed offer, tweens the new order into this customer's slot,
    /// unregisters the sprite and fades the customer out.
    /// </summary>
    public void AcceptOrder()
    {
        if (!isOrderTaken)
        {
            GameAudioManager.instance.Play("UIGeneralClickPositive");

            // Mark the order as taken
            isOrderTaken = true;
            
            // Instantiate a new order with the chosen recipe.
            var orderInstance = Instantiate(GameManager.Instance.orderPrefab, transform);
            GameAudioManager.instance.Play("PaperDrop");

            // Find the target slot for the customer
            var targetSlot = GameManager.Instance.customerTargetSlots[int.Parse(transform.parent.name.Substring(transform.parent.name.Length - 1)) - 1];
            // The slot index above is the last character of the parent's name minus one; a parent
            // name ending in 3 gives index 2. Only single-digit endings work, and a non-digit
            // final character makes int.Parse throw.
            orderInstance.transform.SetParent(targetSlot);
            // SetParent keeps world scale by default, so local scale is reset to one to size the
            // order by the slot.
            orderInstance.transform.localScale = Vector3.one;

            // Set the properties of orderInstance
            orderInstance.GetComponent<RecipeInfo>().recipe =
                GameManager.Instance.recipes.GetRecipeById(transform.Find("Order").GetChild(1).GetComponent<RecipeInfo>().id);
            // orderedBy stores the sprite name lowercased with underscores for spaces; the
            // returning-customer branch in Start matches sprites against this value.
            orderInstance.GetComponent<RecipeInfo>().orderedBy = GetComponent<Image>().sprite.name.ToLower().Replace(" ", "_");
            // The offer data comes from the second child of "Order", the same object the recipe id
            // was read from above; each field is looked up again rather than cached.
            orderInstance.GetComponent<RecipeInfo>().daysLeft =
                transform.Find("Order").GetChild(1).GetComponent<RecipeInfo>().daysLeft;
            orderInstance.GetComponent<RecipeInfo>().goldOffered =
                transform.Find("Order").GetChild(1).GetComponent<RecipeInfo>().goldOffered;
            orderInstance.GetComponent<RecipeInfo>().customerItemId =
                transform.Find("Order").GetChild(1).GetComponent<RecipeInfo>().customerItemId;

            // Animate the order placement
            LeanTween.move(orderInstance, targetSlot, 0.5f).setEaseOutBounce().setOnComplete(() =>
            {
                // Runs when the 0.5 s bounce tween finishes and reparents the order under the slot
                // a second time.
                orderInstance.transform.SetParent(targetSlot);
            });

            // Update tracking lists
            GameManager.Instance.currentCustomerSprites.Remove(GetComponent<Image>().sprite);
            GameManager.Instance.currentCustomerSpriteNames.Remove(GetComponent<Image>().sprite.name);
            
            // Initiate fade-and-destroy for the current customer
            GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
        }
    }
    
    /// <summary>
    /// Drops a coin pile into this customer's slot. Modifiers apply in order: ritual 6101 adds 20%
    /// with integer division, ritual 6303 adds a flat 20, then the catnip upgrade doubles the
    /// total. For example, 15 gold under 6303 with catnip becomes (15 + 20) × 2 = 70, and under
    /// 6101 with catnip becomes 15 × 120 / 100 = 18, then 36.
    /// </summary>
    public void LeaveGold(int amount)
    {
        var instantiatedCoinPile = Instantiate(GameManager.Instance.coinPilePrefab, transform);
        GameAudioManager.instance.Play("NPCDropsCoins");
        // Multiplying before dividing keeps precision within integers: 7 becomes 840 / 100 = 8,
        // rounded down.
        if(GameManager.Instance.activeRitualId == 6101)
        {
            amount = amount * 120 / 100;
        }

        // activeRitualId holds one value, so at most one of the two ritual adjustments applies per
        // call.
        if (GameManager.Instance.activeRitualId == 6303)
        {
            amount += 20;
        }

        if (GameManager.Instance.isCatnipUpgradeUsed)
        {
            amount *= 2;
        }
        
        // The amount is final here, before the pile moves or any collection starts.
        instantiatedCoinPile.GetComponent<CoinPile>().amount = amount;
            
        // Same trailing-digit slot lookup as AcceptOrder.
        var targetSlot = GameManager.Instance.customerTargetSlots[int.Parse(transform.parent.name.Substring(transform.parent.name.Length - 1)) - 1];
            
        instantiatedCoinPile.transform.SetParent(targetSlot);
        instantiatedCoinPile.transform.localScale = Vector3.one;
            
        LeanTween.move(instantiatedCoinPile, targetSlot, 0.5f).setEaseOutBounce().setOnComplete(() =>
        {
            instantiatedCoinPile.transform.SetParent(targetSlot);
            // With the collector upgrade, collection starts only after the move has finished.
            if (GameManager.Instance.isCollectorUpgradeUsed)
            {
                instantiatedCoinPile.GetComponent<CoinPile>().StartCollectCoinPileCoroutine();
            }
        });
    }
    
    /// <summary>
    /// Drops one random ingredient of the given tier into this customer's slot; in demo mode only
    /// ingredients flagged IncludedInDemo qualify. The filtered list is built twice, once to index
    /// and once for its Count, and must be non-empty, since an empty tier makes the index throw.
    /// </summary>
    public void LeaveIngredient(int tier)
    {
        var instantiatedIngredient = Instantiate(GameManager.Instance.ingredientPrefab, transform);
        var ingredient = DemoManager.instance.IsDemo() 
            ? GameManager.Instance.ingredients.GetIngredientsByTier(tier).Where(ingredient => ingredient.IncludedInDemo).ToList()[Random.Range(0, GameManager.Instance.ingredients.GetIngredientsByTier(tier).Where(ingredient => ingredient.IncludedInDemo).ToList().Count)] 
            : GameManager.Instance.ingredients.GetIngredientsByTier(tier).ToList()[Random.Range(0, GameManager.Instance.ingredients.GetIngredientsByTier(tier).ToList().Count)];
        instantiatedIngredient.GetComponent<IngredientInfo>().ingredient = ingredient;
            
        // Same trailing-digit slot lookup as AcceptOrder and LeaveGold.
        var targetSlot = GameManager.Instance.customerTargetSlots[int.Parse(transform.parent.name.Substring(transform.parent.name.Length - 1)) - 1];

        instantiatedIngredient.transform.SetParent(targetSlot);
        instantiatedIngredient.transform.localScale = Vector3.one;
            
        LeanTween.move(instantiatedIngredient, targetSlot, 0.5f).setEaseOutBounce().setOnComplete(() =>
        {
            instantiatedIngredient.transform.SetParent(targetSlot);
        });
    }
    
    /// <summary>
    /// Dismisses the customer without creating an order. It unregisters sprite and name so the
    /// character can spawn again, and does nothing once AcceptOrder has run.
    /// </summary>
    public void RejectOffer()
    {
        if (!isOrderTaken)
        {
            GameAudioManager.instance.Play("UIGeneralClickNegative");
            // Remove the sprite from the current customer list
            GameManager.Instance.currentCustomerSprites.Remove(GetComponent<Image>().sprite);
            GameManager.Instance.currentCustomerSpriteNames.Remove(GetComponent<Image>().sprite.name);

            GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
        }
    }

    /// <summary>
    /// Raises the familiarity level of the coven witch this customer shows, caps it at 12, then
    /// rechecks each maxed-witch flag and achievement.
    /// </summary>
    public void IncreaseFamiliarityLevel(int value)
    {
        // Sprite names map to ids 1001 to 1012; any other name leaves id at 0. The First call
        // below then needs an entry with key 0, or it throws InvalidOperationException.
        int id = 0;
        
        if (GetComponent<Image>().sprite.name == "basic_witch")
        {
            id = 1001;
        }
        
        if (GetComponent<Image>().sprite.name == "good_witch")
        {
            id = 1002;
        }
        
        if (GetComponent<Image>().sprite.name == "bad_witch")
        {
            id = 1003;
        }
        
        if (GetComponent<Image>().sprite.name == "wild_witch")
        {
            id = 1004;
        }
        
        if (GetComponent<Image>().sprite.name == "shaman")
        {
            id = 1005;
        }
        
        if (GetComponent<Image>().sprite.name == "mystic")
        {
            id = 1006;
        }
        
        if (GetComponent<Image>().sprite.name == "lunar_witch")
        {
            id = 1007;
        }
        
        if (GetComponent<Image>().sprite.name == "solar_witch")
        {
            id = 1008;
        }
        
        if (GetComponent<Image>().sprite.name == "brewmistress")
        {
            id = 1009;
        }
        
        if (GetComponent<Image>().sprite.name == "ritualist")
        {
            id = 1010;
        }
        
        if (GetComponent<Image>().sprite.name == "timekeeper")
        {
            id = 1011;
        }
        
        if (GetComponent<Image>().sprite.name == "bookworm_witch")
        {
            id = 1012;
        }
        
        // First returns the matching entry, whose Key equals id; the update goes through the
        // indexer with that key.
        var existingKey = GameManager.Instance.witchFamiliarityLevels.First(x => x.Key == id);
        GameManager.Instance.witchFamiliarityLevels[existingKey.Key] += value;

        // Clamp: a level of 11 raised by 3 reaches 14 and is set back to 12.
        if (GameManager.Instance.witchFamiliarityLevels[existingKey.Key] >= 12)
        {
            GameManager.Instance.witchFamiliarityLevels[existingKey.Key] = 12;
        }

        // All twelve ids are checked on every call, not only the one just raised. A witch maxed
        // earlier therefore sets its flag and calls Achieve again whenever any witch gains
        // familiarity, and each lookup expects its id to be present.
        if (GameManager.Instance.witchFamiliarityLevels[1002] == 12)
        {
            GameManager.Instance.didMaximizeRelationWithGoodWitch = true;
            SteamAchievementManager.Instance.Achieve("Achievement37");
        }
        
        if (GameManager.Instance.witchFamiliarityLevels[1003] == 12)
        {
            GameManager.Instance.didMaximizeRelationWithBadWitch = true;
            SteamAchievementManager.Instance.Achieve("Achievement38");
        }
        
        if (GameManager.Instance.witchFamiliarityLevels[1004] == 12)
        {
            GameManager.Instance.didMaximizeRelationWithWildWitch = true;
            SteamAchievementManager.Instance.Achieve("Achievement39");
        }
        
        if (GameManager.Instance.witchFamiliarityLevels[1005] == 12)
        {
            GameManager.Instance.didMaximizeRelationWithShaman = true;
            SteamAchievementManager.Instance.Achieve("Achievement40");
        }
        
        if (GameManager.Instance.witchFamiliarityLevels[1006] == 12)
        {
            GameManager.Instance.didMaximizeRelationWithMystic = true;
            SteamAchievementManager.Instance.Achieve("Achievement41");
        }
        
        if (GameManager.Instance.witchFamiliarityLevels[1007] == 12)
        {
            GameManager.Instance.didMaximizeRelationWithLunarWitch = true;
            SteamAchievementManager.Instance.Achieve("Achievement42");
        }
        
        if (GameManager.Instance.witchFamiliarityLevels[1008] == 12)
        {
            GameManager.Instance.didMaximizeRelationWithSolarWitch = true;
            SteamAchievementManager.Instance.Achieve("Achievement43");
        }
        
        if (GameManager.Instance.witchFamiliarityLevels[1009] == 12)
        {
            GameManager.Instance.didMaximizeRelationWithBrewmistress = true;
            SteamAchievementManager.Instance.Achieve("Achievement44");
        }
        
        if (GameManager.Instance.witchFamiliarityLevels[1010] == 12)
        {
            GameManager.Instance.didMaximizeRelationWithRitualist = true;
            SteamAchievementManager.Instance.Achieve("Achievement45");
        }
        
        if (GameManager.Instance.witchFamiliarityLevels[1011] == 12)
        {
            GameManager.Instance.didMaximizeRelationWithTimekeeper = true;
            SteamAchievementManager.Instance.Achieve("Achievement46");
        }
        
        if (GameManager.Instance.witchFamiliarityLevels[1012] == 12)
        {
            GameManager.Instance.didMaximizeRelationWithBookwormWitch = true;
            SteamAchievementManager.Instance.Achieve("Achievement47");
        }

        // Achievement50 needs every entry in the collection at 12 or above, including any entries
        // beyond the twelve ids mapped in this method.
        if (GameManager.Instance.witchFamiliarityLevels.All(witch => witch.Value >= 12))
        {
            SteamAchievementManager.Instance.Achieve("Achievement50");
        }
    }
}
