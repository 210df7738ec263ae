/*
 * Lets the player drag a potion onto a customer and settles the delivery when the pointer is
 * released. Dragging moves the object by the pointer delta, while the 2D trigger callbacks record
 * which customer it is over and, for returning customers, the unique order id they are waiting
 * for. On release over a customer, the matching ready order is looked up in
 * GameManager.Instance.activeOrders, rewards or penalties are applied according to the customer's
 * tag, and that order is removed and destroyed at once. A 0.25 s shrink tween then destroys the
 * dragged object and sends the customer away, while a release elsewhere lets the object fall and
 * disappear after 10 seconds.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DraggableOrder : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{

    /// <summary>
    /// Set by OnTriggerEnter2D and cleared by OnTriggerExit2D; OnPointerUp only runs a delivery
    /// while this is true.
    /// </summary>
    public bool onReturningCustomer = false;
    /// <summary>
    /// Unique order id of the recipe shown on a ReturningCustomer; it is only filled for that tag,
    /// so for other customers it keeps whatever value it held before.
    /// </summary>
    public int orderId;
    /// <summary>
    /// Last customer whose trigger was entered; exiting does not clear it, so onReturningCustomer
    /// is what decides whether it is used.
    /// </summary>
    public GameObject returningCustomer;
    /// <summary>
    /// The ready order matched on release; FirstOrDefault leaves it null when no order matches.
    /// </summary>
    public GameObject orderInInventory;
    /// <summary>
    /// Reputation and gold earned by this delivery; both start at 0 and change only inside the
    /// single delivery that isDelivered allows.
    /// </summary>
    int reputationAmount;
    int goldAmount;
    /// <summary>
    /// Set at the very start of a delivery, so a second release on the same object cannot deliver
    /// again, even while the shrink tween is still running.
    /// </summary>
    public bool isDelivered;
  
    public void OnDrag(PointerEventData eventData)
    {
        // Converts to screen space, adds the pointer's pixel delta and converts back; the z from
        // WorldToScreenPoint is kept, so the object stays at the same camera depth.
        Vector3 objectPos = Camera.main.WorldToScreenPoint(transform.position);
        objectPos.x += eventData.delta.x;
        objectPos.y += eventData.delta.y;
        transform.position = Camera.main.ScreenToWorldPoint(objectPos);
    }

    public void OnPointerDown(PointerEventData eventData)
    {

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (onReturningCustomer && !isDelivered)
        {
            isDelivered = true;
            // A recipe with a non-empty orderedBy belongs to a specific customer; given to a shady
            // customer, inspector or potion junkie it is treated like a miss and falls away, with
            // no order looked up or removed.
            if (GetComponent<RecipeInfo>().orderedBy != string.Empty)
            {
                if (returningCustomer.name.Contains("ShadyCustomer") || returningCustomer.name.Contains("Inspector") || returningCustomer.name.Contains("PotionJunkie"))
                {
                    GetComponent<Rigidbody2D>().gravityScale = 1;
                    GetComponent<Image>().raycastTarget = false;
                    Destroy(gameObject, 10);
                    return;
                }
            }

            // The shrink lasts 0.25 s, so the list cleanup, destruction and customer exit in this
            // callback run after all the synchronous reward code below has finished.
            LeanTween.scale(gameObject, Vector3.zero, 0.25f).setEaseInBack().setOnComplete(() =>
            {

                // Removes the returning customer's sprite, sprite name and asked order, the order
                // being found by the uniqueOrderId captured on trigger entry.
                if (returningCustomer.name.Contains("ReturningCustomer"))
                {
                    GameManager.Instance.currentCustomerSprites.Remove(returningCustomer.GetComponent<Image>().sprite);
                    GameManager.Instance.currentCustomerSpriteNames.Remove(returningCustomer.GetComponent<Image>().sprite.name);
                    GameManager.Instance.currentlyAskedOrders.Remove(GameManager.Instance.activeOrders.Where(order => order.GetComponent<RecipeInfo>().uniqueOrderId == orderId).FirstOrDefault());
                }


                // Drops the first asked order tagged Dangerous Experiment for these two customer
                // types.
                if (returningCustomer.name.Contains("ShadyCustomer") || returningCustomer.name.Contains("Inspector"))
                {
                    GameManager.Instance.currentlyAskedOrders.Remove(GameManager.Instance.activeOrders.Where(order => order.CompareTag("Dangerous Experiment")).FirstOrDefault());
                }

                if (returningCustomer.name.Contains("PotionJunkie"))
                {

                    // The potion junkie clears every asked order named "?????" as well as the
                    // first Dangerous Experiment order.
                    GameManager.Instance.currentlyAskedOrders.RemoveAll(order => order.GetComponent<RecipeInfo>().recipeName == "?????");
                    GameManager.Instance.currentlyAskedOrders.Remove(GameManager.Instance.activeOrders.Where(order => order.CompareTag("Dangerous Experiment")).FirstOrDefault());
                }


                Destroy(gameObject);
                // Every customer except the potion junkie fades out; the junkie instead runs
                // LeaveRecipeCoroutine, started by name on its PotionJunkie component.
                if (!returningCustomer.name.Contains("PotionJunkie"))
                {
                    returningCustomer.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                }
                else
                {
                    returningCustomer.GetComponent<PotionJunkie>().StartCoroutine("LeaveRecipeCoroutine");
                }
            });


            // Picks the ready order this drag stands for: by uniqueOrderId for customer-bound
            // recipes, by recipe id for "?????" recipes, and otherwise the first ready order whose
            // id is 0.
            if (GetComponent<RecipeInfo>().orderedBy != string.Empty)
            {
                orderInInventory = GameManager.Instance.activeOrders.Where(order => order.GetComponent<RecipeInfo>().isReady && order.GetComponent<RecipeInfo>().uniqueOrderId == GetComponent<RecipeInfo>().uniqueOrderId).FirstOrDefault();

            }
            else if (GetComponent<RecipeInfo>().recipeName == "?????")
            {
                orderInInventory = GameManager.Instance.activeOrders.Where(order => order.GetComponent<RecipeInfo>().isReady && order.GetComponent<RecipeInfo>().id == GetComponent<RecipeInfo>().id).FirstOrDefault();
            }
            else
            {
                orderInInventory = GameManager.Instance.activeOrders.Where(order => order.GetComponent<RecipeInfo>().isReady && order.GetComponent<RecipeInfo>().id == 0).FirstOrDefault();
            }

            if (returningCustomer.CompareTag("ReturningCustomer"))
            {
                // A delivery counts as correct only when the matched order's uniqueOrderId equals
                // the id read from the customer's displayed recipe; any other ready order costs 5
                // reputation.
                if (orderInInventory.GetComponent<RecipeInfo>().uniqueOrderId == orderId)
                {

                    // Calculate reputation

                    if (orderInInventory.GetComponent<RecipeInfo>().starRating == 1)
                    {
                        // Star rating maps to a base change of -3, -1, 0, +1 or +3; a rating
                        // outside 1 to 5 adds nothing.
                        reputationAmount = reputationAmount - 3; // minus three

                    }
                    else if (orderInInventory.GetComponent<RecipeInfo>().starRating == 2)
                    {
                        reputationAmount = reputationAmount - 1; // minus one
                    }

                    else if (orderInInventory.GetComponent<RecipeInfo>().starRating == 3)
                    {
                        reputationAmount = reputationAmount; // plus zero
                    }
                    else if (orderInInventory.GetComponent<RecipeInfo>().starRating == 4)
                    {
                        reputationAmount = reputationAmount + 1; // plus one
                    }
                    else if (orderInInventory.GetComponent<RecipeInfo>().starRating == 5)
                    {
                        reputationAmount = reputationAmount + 3; // plus three

                        // Only a 5-star delivery earns the idol bonuses; with all three idols used
                        // it gains +13 reputation and +30 gold on top of the base +3.
                        if (GameManager.Instance.isIdolofMeritUpgradeUsed) reputationAmount += 3;
                        if (GameManager.Instance.isIdolofRichesUpgradeUsed) goldAmount += 20;
                        if (GameManager.Instance.isIdolofGoddessUpgradeUsed)
                        {
                            reputationAmount += 10;
                            goldAmount += 10;
                        }
                    }

                    // Gold is goldOffered plus 10% of it for each remaining day, truncated by the
                    // int cast: 25 gold with 3 days left gives 25 + 7.5 = 32.5, so 32.
                    goldAmount += (int)(orderInInventory.GetComponent<RecipeInfo>().goldOffered + orderInInventory.GetComponent<RecipeInfo>().goldOffered * orderInInventory.GetComponent<RecipeInfo>().daysLeft * 0.10);
                    if (GameManager.Instance.isAromaticIncenseUpgradeUsed) { reputationAmount += 1; }
                    // Ritual id 6301 adds one more reputation point while it is the active ritual.
                    if (GameManager.Instance.activeRitualId == 6301) reputationAmount++;

                    if (orderInInventory.GetComponent<RecipeInfo>().daysLeft != 0)
                    {
                        reputationAmount = reputationAmount + orderInInventory.GetComponent<RecipeInfo>().recipe.MaxIngredientTier; // Adds the highest ingredient tier if delivered before the counter reached 0
                    }

                    // The customer's patience bar, found by the child path
                    // Order/PatienceParent/Patience, adds 1 when it is more than half full. Worked
                    // total: 5 stars (+3), 2 days left with MaxIngredientTier 2 (+2) and patience
                    // 0.7 (+1), with no upgrades or ritual, gives +6.
                    if (returningCustomer.transform.Find("Order").Find("PatienceParent").Find("Patience").GetComponent<Image>().fillAmount > 0.5f)
                    {
                        reputationAmount += 1;
                    }


                    // The accumulated delta is added to the global total, and a floating indicator
                    // spawned next to the customer rises 3 units in 0.5 s before fading out.
                    GameManager.Instance.reputationAmount = GameManager.Instance.reputationAmount + reputationAmount;
                    GameManager.Instance.UpdateReputationAmountText(reputationAmount);
                    GameObject repChangeIndicatorInstance = Instantiate(GameManager.Instance.repChangeIndicatorInPlacePrefab, returningCustomer.transform.parent);
                    repChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                    repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "+ " + reputationAmount.ToString();
                    repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color32(158, 255, 176, 255);
                    LeanTween.moveLocalY(repChangeIndicatorInstance, 3, 0.5f).setOnComplete(() =>
                    {
                        repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                    });

                    // Coven orders also raise familiarity by 2, both globally and for this
                    // customer, after a 0.5 s delay so that their indicator follows the reputation
                    // one.
                    if (orderInInventory.GetComponent<RecipeInfo>().isCovenOrder)
                    {
                        LeanTween.delayedCall(0.5f, () =>
                        {
                            GameObject familiarityLevelChangeIndicatorInstance = Instantiate(GameManager.Instance.familiarityLevelChangeIndicatorInPlacePrefab, returningCustomer.transform.parent);
                            familiarityLevelChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                            familiarityLevelChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "+ 2";

                            GameManager.Instance.IncreaseTotalFamiliarityLevel(2);
                            returningCustomer.GetComponent<Customer>().IncreaseFamiliarityLevel(2);

                            familiarityLevelChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color32(158, 255, 176, 255);
                            LeanTween.moveLocalY(familiarityLevelChangeIndicatorInstance, 3, 0.5f).setOnComplete(() =>
                            {
                                familiarityLevelChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                            });

                        });

                    }

                    // The customer drops the accumulated gold, including any idol bonuses.
                    returningCustomer.GetComponent<Customer>().LeaveGold(goldAmount);
                    GameManager.Instance.numOfOrdersDelivered++;
                    // Achieve is called on every delivery from the 50th onward.
                    if (GameManager.Instance.numOfOrdersDelivered >= 50)
                    {
                        SteamAchievementManager.Instance.Achieve("Achievement1");
                    }

                }
                else
                {
                    // Penalty for giving wrong potion
                    GameManager.Instance.reputationAmount = GameManager.Instance.reputationAmount - 5;
                    // The wrong-potion indicator keeps the prefab's text color, unlike the green
                    // gain indicators.
                    GameManager.Instance.UpdateReputationAmountText();
                    GameObject repChangeIndicatorInstance = Instantiate(GameManager.Instance.repChangeIndicatorInPlacePrefab, returningCustomer.transform.parent);
                    repChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                    repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "- " + 5.ToString();
                    LeanTween.moveLocalY(repChangeIndicatorInstance, 3, 0.5f).setOnComplete(() =>
                    {
                        repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                    });
                }
            }
            else if (returningCustomer.CompareTag("PotionJunkie"))
            {
                // The potion junkie reacts only to "?????" orders or orders with id 0. It takes
                // the recipe id of a "?????" order, while an id 0 order marks it missing with a
                // counter of 2. Neither case changes reputation or gold here.
                if (orderInInventory.GetComponent<RecipeInfo>().recipeName == "?????")
                {
                    GameManager.Instance.didGivePotionToJunkie = true;
                    SteamAchievementManager.Instance.Achieve("Achievement34");

                    returningCustomer.GetComponent<PotionJunkie>().recipeId = orderInInventory.GetComponent<RecipeInfo>().id;
                    returningCustomer.GetComponent<PotionJunkie>().didReceiveUnidentifiedPotion = true;
                }
                else if (orderInInventory.GetComponent<RecipeInfo>().id == 0)
                {
                    GameManager.Instance.didGiveDangerousExperimentToPotionJunkie = true;
                    SteamAchievementManager.Instance.Achieve("Achievement48");

                    GameManager.Instance.isPotionJunkieMissing = true;
                    GameManager.Instance.howLongWillThePotionJunkieBeMissing = 2;
                }
            }
            else if (returningCustomer.CompareTag("ShadyCustomer"))
            {
                if (orderInInventory.GetComponent<RecipeInfo>().id == 0)
                {
                    // The penalty grows with current reputation through integer division: at 35
                    // reputation it is 4 + 5 = 9, so the customer leaves 30 + 45 = 75 gold and
                    // reputation drops to 26.
                    int penalty = 4 + GameManager.Instance.reputationAmount / 7;
                    int baseDeliveryFee = 30;
                    int goldToGiveToPlayer = baseDeliveryFee + penalty * 5;
                    returningCustomer.GetComponent<Customer>().LeaveGold(goldToGiveToPlayer);
                    GameManager.Instance.reputationAmount = GameManager.Instance.reputationAmount - penalty;
                    GameManager.Instance.UpdateReputationAmountText();

                    GameObject repChangeIndicatorInstance = Instantiate(GameManager.Instance.repChangeIndicatorInPlacePrefab, returningCustomer.transform.parent);
                    repChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                    repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "- " + penalty.ToString();
                    LeanTween.moveLocalY(repChangeIndicatorInstance, 3, 0.5f).setOnComplete(() =>
                    {
                        repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                    });

                }
            }
            else if (returningCustomer.CompareTag("Inspector"))
            {
                // The inspector takes 5 gold and grants 3 reputation for an order with id 0.
                if (orderInInventory.GetComponent<RecipeInfo>().id == 0)
                {
                    GameManager.Instance.didGiveDangerousExperimentToPaladin = true;
                    SteamAchievementManager.Instance.Achieve("Achievement28");
                    int reputationGain = 3;
                    GameManager.Instance.goldAmount = GameManager.Instance.goldAmount - 5;
                    GameManager.Instance.UpdateGoldAmountText();
                    GameManager.Instance.reputationAmount = GameManager.Instance.reputationAmount + reputationGain;
                    GameManager.Instance.UpdateReputationAmountText();
                    GameObject repChangeIndicatorInstance = Instantiate(GameManager.Instance.repChangeIndicatorInPlacePrefab, returningCustomer.transform.parent);
                    repChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                    repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "+ " + reputationGain.ToString();
                    repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color32(158, 255, 176, 255);
                    LeanTween.moveLocalY(repChangeIndicatorInstance, 3, 0.5f).setOnComplete(() =>
                    {
                        repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                    });
                }
            }

            // Runs for every customer type: the matched order leaves both lists and is destroyed,
            // then the order selection panel, found by its clone name, is closed.
            GameManager.Instance.currentlyAskedOrders.Remove(orderInInventory);
            GameManager.Instance.activeOrders.Remove(orderInInventory);
            Destroy(orderInInventory);
            GameObject.Find("OrderSelectionPanel(Clone)").transform.Find("OrderSelectionPanel").GetComponent<OrderSelectionPanel>().CloseOrderSelectionPanel();

        }
        else
        {
            // A release away from any customer, or any release after delivery, makes the object
            // fall under gravity and stop receiving pointer raycasts on its Image. It is then
            // destroyed after 10 seconds.
            GetComponent<Rigidbody2D>().gravityScale = 1;
            GetComponent<Image>().raycastTarget = false;
            Destroy(gameObject, 10);
        }
    }



    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only these four customer tags count as delivery targets.
        if (other.CompareTag("ReturningCustomer") || other.CompareTag("PotionJunkie") || other.CompareTag("ShadyCustomer") || other.CompareTag("Inspector"))
        {
            onReturningCustomer = true;
            if (other.CompareTag("ReturningCustomer"))
            {
                // Reads the id from the Recipe(Clone) under the customer's Order child, so that
                // child path has to exist on returning customers.
                orderId = other.transform.Find("Order").Find("Recipe(Clone)").GetComponent<RecipeInfo>().uniqueOrderId;
            }
            returningCustomer = other.gameObject;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("ReturningCustomer") || other.CompareTag("PotionJunkie") || other.CompareTag("ShadyCustomer") || other.CompareTag("Inspector"))
        {
            // Leaving any customer clears the flag, even if another customer's trigger still
            // overlaps.
            onReturningCustomer = false;
        }
    }
}
