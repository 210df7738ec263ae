/*
 * Runs a customer's patience countdown, shown as a fill on this object's Image, and applies the
 * consequences when it empties. Start adjusts the patience from the active ritual, the difficulty
 * mode and an upgrade flag. Update advances a timer while no dialogue box is shown and the perfume
 * upgrade flag is off, and checks for zero each time it advances. The customer is the object three
 * parents up, and its name decides which penalties and order removals apply before it is faded out
 * and destroyed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CustomerPatience : MonoBehaviour
{
	public float patienceTimer = 0f;
	public float patience = 5;

	/// <summary>
	/// The adjustments apply in sequence, so their order matters: from the default 5, ritual 6302
	/// gives 6, Chill mode then gives 9 and the music box upgrade gives 10. Ritual 6103 is checked
	/// last and sets 3 regardless of the others.
	/// </summary>
	private void Start()
	{
		if (GameManager.Instance.activeRitualId == 6101)
		{
			patience--;
		}
		if (GameManager.Instance.activeRitualId == 6302)
		{
			patience++;
		}
		if (GameManager.Instance.currentDifficultyMode == "Chill")
		{
			patience = patience * 150f / 100f;
		}
		if (GameManager.Instance.isMusicBoxUpgradeUsed)
		{
			patience++;
		}
		if (GameManager.Instance.activeRitualId == 6103)
		{
			patience = 3;
		}
	}

	void Update()
	{
		// The timer stops advancing once it reaches patience, so the out-of-patience handling runs
		// on that one frame only.
		if (patienceTimer < patience && !GameManager.Instance.isDreamyPerfumeUpgradeUsed && !GameManager.Instance.isDisplayingDialogueBox)
		{
			if (GameManager.Instance.isTimeSpiritOnScreen)
			{
				// With the time spirit on screen the timer runs 1.5 times faster, so a 5 second
				// patience runs out in about 3.3 seconds.
				patienceTimer += Time.deltaTime * 1.5f;
			}
			else
			{
				patienceTimer += Time.deltaTime;
			}
			// The fill goes from 1 down to 0; for example, 2.5 seconds into a 5 second patience
			// gives 0.5. Clamp01 makes the final value exactly 0, which the equality check below
			// depends on.
			GetComponent<Image>().fillAmount = 1 - Mathf.Clamp01(patienceTimer / patience);
			CheckIfOutOfPatience();
		}
	}

	private void CheckIfOutOfPatience()
	{
		if (GetComponent<Image>().fillAmount == 0)
		{
			// Customers whose name contains none of Merchant, PotionJunkie, ShadyCustomer or
			// Inspector lose reputation here; the other kinds are handled further down.
			if (!transform.parent.parent.parent.name.Contains("Merchant") && !transform.parent.parent.parent.name.Contains("PotionJunkie") && !transform.parent.parent.parent.name.Contains("ShadyCustomer") && !transform.parent.parent.parent.name.Contains("Inspector"))
			{
				// Random.Range with ints excludes 100, so values 0 to 59 give a 60 percent chance
				// of losing 2 reputation, and otherwise 3 is lost.
				if (Random.Range(0, 100) < 60)
				{
					GameManager.Instance.reputationAmount -= 2;
					GameManager.Instance.UpdateReputationAmountText();
					// The indicator sits under the customer's parent, rises 3 units over half a
					// second, then fades and destroys itself.
					GameObject repChangeIndicatorInstance = Instantiate(GameManager.Instance.repChangeIndicatorInPlacePrefab, transform.parent.parent.parent.parent);
					repChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
					repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMPro.TMP_Text>().text = "- 2";
					LeanTween.moveLocalY(repChangeIndicatorInstance, 3f, 0.5f).setOnComplete(() =>
					{
						repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
					});
				}
				else
				{
					GameManager.Instance.reputationAmount -= 3;
					GameManager.Instance.UpdateReputationAmountText();
					GameObject repChangeIndicatorInstance = Instantiate(GameManager.Instance.repChangeIndicatorInPlacePrefab, transform.parent.parent.parent.parent);
					repChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
					repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMPro.TMP_Text>().text = "- 3";
					LeanTween.moveLocalY(repChangeIndicatorInstance, 3f, 0.5f).setOnComplete(() =>
					{
						repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
					});
				}

                // A returning customer's order is matched by uniqueOrderId, dropped from the asked
                // orders and, if the order selection panel exists, faded out and removed from its
                // chest.
                if (transform.parent.parent.parent.name.Contains("ReturningCustomer"))
                {
                    if (GameManager.Instance.activeOrders.Where(order => order.GetComponent<RecipeInfo>().uniqueOrderId == transform.parent.parent.parent.GetComponent<Customer>().orderToDeliver.GetComponent<RecipeInfo>().uniqueOrderId).FirstOrDefault() != null)
                        GameManager.Instance.currentlyAskedOrders.Remove(GameManager.Instance.activeOrders.Where(order => order.GetComponent<RecipeInfo>().uniqueOrderId == transform.parent.parent.parent.GetComponent<Customer>().orderToDeliver.GetComponent<RecipeInfo>().uniqueOrderId).FirstOrDefault());

                    if (GameObject.Find("OrderSelectionPanel") != null)
                    {
                        GameObject.Find("OrderSelectionPanel").GetComponent<OrderSelectionPanel>().FadeOutCurrentOrder(GameObject.Find("OrderSelectionPanel").GetComponent<OrderSelectionPanel>().currentOrdersInChest.Where(order => order.GetComponent<RecipeInfo>().uniqueOrderId == transform.parent.parent.parent.GetComponent<Customer>().orderToDeliver.GetComponent<RecipeInfo>().uniqueOrderId).FirstOrDefault());
                        GameObject.Find("OrderSelectionPanel").GetComponent<OrderSelectionPanel>().currentOrdersInChest.Remove(GameObject.Find("OrderSelectionPanel").GetComponent<OrderSelectionPanel>().currentOrdersInChest.Where(order => order.GetComponent<RecipeInfo>().uniqueOrderId == transform.parent.parent.parent.GetComponent<Customer>().orderToDeliver.GetComponent<RecipeInfo>().uniqueOrderId).FirstOrDefault());
                    }
                }
				
				// Names containing Customer, including ReturningCustomer, have their sprite and
				// sprite name removed from the game manager's current customer sprite lists.
				if (transform.parent.parent.parent.name.Contains("Customer"))
				{
					GameManager.Instance.currentCustomerSprites.Remove(transform.parent.parent.parent.GetComponent<Image>().sprite);
					GameManager.Instance.currentCustomerSpriteNames.Remove(transform.parent.parent.parent.GetComponent<Image>().sprite.name);
				}
			}

			// Shady customers, inspectors and potion junkies drop the first order tagged Dangerous
			// Experiment from the asked orders and from the panel's chest.
			if (transform.parent.parent.parent.name.Contains("ShadyCustomer") || transform.parent.parent.parent.name.Contains("Inspector") || transform.parent.parent.parent.name.Contains("PotionJunkie"))
			{
				GameManager.Instance.currentlyAskedOrders.Remove(GameManager.Instance.activeOrders.Where(order => order.CompareTag("Dangerous Experiment")).FirstOrDefault());
				if (GameObject.Find("OrderSelectionPanel") != null)
				{
					GameObject.Find("OrderSelectionPanel").GetComponent<OrderSelectionPanel>().FadeOutCurrentOrder(GameObject.Find("OrderSelectionPanel").GetComponent<OrderSelectionPanel>().currentOrdersInChest.Where(order => order.CompareTag("Dangerous Experiment")).FirstOrDefault());
					GameObject.Find("OrderSelectionPanel").GetComponent<OrderSelectionPanel>().currentOrdersInChest.Remove(GameObject.Find("OrderSelectionPanel").GetComponent<OrderSelectionPanel>().currentOrdersInChest.Where(order => order.CompareTag("Dangerous Experiment")).FirstOrDefault());
				}
			}
			// A potion junkie also costs 3 reputation and removes every order whose recipe name is
			// "?????"; ToList makes the fade loop iterate a snapshot of the matches.
			if (transform.parent.parent.parent.name.Contains("PotionJunkie"))
			{
				GameManager.Instance.reputationAmount -= 3;
				GameManager.Instance.UpdateReputationAmountText();
				GameObject repChangeIndicatorInstance = Instantiate(GameManager.Instance.repChangeIndicatorInPlacePrefab, transform.parent.parent.parent.parent);
				repChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
				repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMPro.TMP_Text>().text = "- 3";
				LeanTween.moveLocalY(repChangeIndicatorInstance, 3f, 0.5f).setOnComplete(() =>
				{
					repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
				});
				GameManager.Instance.currentlyAskedOrders.RemoveAll(order => order.GetComponent<RecipeInfo>().recipeName == "?????");
				if (GameObject.Find("OrderSelectionPanel") != null)
				{
					foreach (var order in GameObject.Find("OrderSelectionPanel").GetComponent<OrderSelectionPanel>().currentOrdersInChest.Where(order => order.GetComponent<RecipeInfo>().recipeName == "?????").ToList())
					{
						GameObject.Find("OrderSelectionPanel").GetComponent<OrderSelectionPanel>().FadeOutCurrentOrder(order);
					}
					GameObject.Find("OrderSelectionPanel").GetComponent<OrderSelectionPanel>().currentOrdersInChest.RemoveAll(order => order.GetComponent<RecipeInfo>().recipeName == "?????");
				}
			}
			// Every customer type, merchants included, is faded out and destroyed once patience
			// runs out.
			transform.parent.parent.parent.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
		}
	}
}
