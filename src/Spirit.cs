/*
 * Drives a spirit that sits on screen covered in slime. A per-second Countdown makes it leave on
 * its own when leaveDuration reaches 0. If every slime piece is removed first, it breaks free
 * instead and grants rewards. The prefix of the object's name selects its special effect, such as
 * draining reputation, dimming the screen, speeding time or locking the chest. The leaving paths
 * undo the Dark, Time and Chain effects again. Rewards land in the customer slot whose index comes
 * from the last character of the parent's name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using TMPro;
using TwoPm.TooltipDemo;

public class Spirit : MonoBehaviour
{

    /// <summary>
    /// Candidate spots for hex targets; SpawnHexTarget never picks currentTarget twice in a row.
    /// </summary>
    public List<GameObject> hexTargets = new List<GameObject>();
    public int numOfDismissedHexTargets;
    public GameObject currentTarget;
    public GameObject hexTargetPrefab;

    // workshop
    public List<Sprite> slimeSprites = new List<Sprite>();    
    public Transform slimeParent;
    public Transform transparentSlimeParent;
    public Transform slimeParentVacuumable;
    public Transform transparentSlimeParentVacuumable;

    // spirit
    public Transform spirit;
    public bool didBreakFree;
    /// <summary>
    /// Seconds left before the spirit leaves on its own; it is counted down only while no dialogue
    /// box is showing.
    /// </summary>
    public int leaveDuration;
    
    public void Countdown() 
    {
        if (!GameManager.Instance.isDisplayingDialogueBox) 
        {
            leaveDuration--;
        }
        // The check is an exact match, so it fires on the tick the counter hits 0; a start value
        // of 0 or less steps past 0 and never matches.
        if (leaveDuration == 0) 
        {
            GetComponent<FadeAndDestroyObject>().FadeAndDestroy();

            if (transform.name.StartsWith("DarkSpirit")) 
            {
				// Cancelling first stops a running DimScreen tween from fighting the fade back to
				// transparent.
				LeanTween.cancel(GameObject.Find("DarkSpiritVignette"));
                LeanTween.alphaCanvas(GameObject.Find("DarkSpiritVignette").GetComponent<CanvasGroup>(), 0, 0.5f);
            }

            if (transform.name.StartsWith("TimeSpirit")) 
            {
                GameManager.Instance.isTimeSpiritOnScreen = false;
            }

            if (transform.name.StartsWith("ChainSpirit")) 
            {
                GameManager.Instance.isChainSpiritOnScreen = false;
                GameObject.Find("Chest").GetComponent<ReactToPointer>().TooltipMessage = string.Empty;
            }
        }
    }

    IEnumerator BreakFreeRoutine()
	{

		spirit.GetChild(1).GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "idle-to-free", false);
		spirit.GetChild(1).GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.AddAnimation(0, "free-idle", true, 0f);
		// Uses real time, so the 1.25 s wait for the break-free animation runs even when the time
		// scale is changed.
		yield return new WaitForSecondsRealtime(1.25f);
        GetComponent<FadeAndDestroyObject>().FadeAndDestroy();

        // The two urn upgrades are checked separately, so with both active the spirit drops two
        // piles: 20 and 40, for 60 gold in total.
        if (GameManager.Instance.isSpiritUrnUpgradeUsed) 
        {
            GetComponent<Spirit>().LeaveGold(20);
        }

        if (GameManager.Instance.isAncientSpiritUrnUpgradeUsed) 
        {
            GetComponent<Spirit>().LeaveGold(40);
        }

        // upon leaving, give the player something

        if (transform.name.StartsWith("MeanSpirit")) 
        {
            GrantReputation();
        }

        if (transform.name.StartsWith("DarkSpirit")) 
        {
            GameManager.Instance.didBeatDarkSpirit = true;
            SteamAchievementManager.Instance.Achieve("Achievement32");
            LeanTween.cancel(GameObject.Find("DarkSpiritVignette"));
            LeanTween.alphaCanvas(GameObject.Find("DarkSpiritVignette").GetComponent<CanvasGroup>(), 0, 0.5f);

            // Random.Range with integers excludes 100, giving 0–99: values 0–49 and 80–99 grant
            // tier 1 (70 in 100), and 50–79 grant tier 2 (30 in 100).
            int rand = Random.Range(0, 100);

            if (rand < 50) 
            {
                GrantOddity(1);
            } 
            else if (rand >= 50 && rand < 80) 
            {
                GrantOddity(2);
            } 
            else 
            {
                GrantOddity(1);
            }
        }

        if (transform.name.StartsWith("TimeSpirit")) 
        {
            GameManager.Instance.isTimeSpiritOnScreen = false;

            int rand = Random.Range(0, 100);

            if (rand < 50) 
            {
                GrantOddity(1);
            } 
            else if (rand >= 50 && rand < 80) 
            {
                GrantOddity(2);
            } 
            else 
            {
                GrantOddity(1);
            }
        }

        if (transform.name.StartsWith("ChainSpirit")) 
        {
            GameManager.Instance.isChainSpiritOnScreen = false;
            GameObject.Find("Chest").GetComponent<ReactToPointer>().TooltipMessage = string.Empty;
        }
	}

    private void Start() 
    {
        // Adds an endless up-and-down bob with a random height of 0.1–0.2 units and a period of
        // 1–1.25 s per leg.
        LeanTween.moveY(gameObject, transform.position.y + Random.Range(0.1f, 0.2f), Random.Range(1f, 1.25f)).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();

		if (transform.name.StartsWith("MeanSpirit")) 
		{
			// Only mean spirits drain reputation: the first drain comes after 1 s and then one
			// every 3 s.
			InvokeRepeating("DrainReputation", 1, 3);
		}
		
		InvokeRepeating("Countdown", 1, 1);
    }

    void Update() 
    {
        CheckIfAllSlimeIsCleaned();
    }

    public void CheckIfAllSlimeIsCleaned() 
    {
        // The first child holds the slime pieces; the didBreakFree flag makes sure BreakFree runs
        // just once, even though this check runs every frame.
        if (transform.GetChild(0).childCount == 0 && !didBreakFree) 
        {
			BreakFree();
            didBreakFree = true;
        }
    }
    
    public void SpawnHexTarget() 
    {
        // if target is currently the last one, dont spawn in that spot
        if (numOfDismissedHexTargets < 1) 
        {
            // Leaves out the current spot so a new target never appears where the last one was; if
            // hexTargets holds only that spot, the filtered list is empty and indexing it throws.
            List<GameObject> filteredHexTargets = hexTargets.Where(target => target != currentTarget).ToList();
            int randomIndex = Random.Range(0, filteredHexTargets.Count);

            GameObject newTarget = filteredHexTargets[randomIndex];
            currentTarget = newTarget;
            Instantiate(hexTargetPrefab, newTarget.transform);
        }
    }

    public void HexSlime() 
    {
        // Retags the children of the first and third child so they count as ordinary slime pieces.
        foreach (Transform slime in transform.GetChild(0)) 
        {
            slime.tag = "SlimePiece";
        }
        foreach (Transform slime in transform.GetChild(2)) 
        {
            slime.tag = "SlimePiece";
        }
    }

	public void BreakFree() 
	{
		Debug.Log("ALL CLEAN");
        GameObject.Find("Audio").transform.Find("JarLoop").GetComponent<AudioSource>().Stop();
		StartCoroutine(BreakFreeRoutine());
	}

    public void DrainReputation() 
    {
        // No drain while a dialogue is open or after the spirit has broken free.
        if (!GameManager.Instance.isDisplayingDialogueBox && !didBreakFree)
        {
            GameManager.Instance.reputationAmount--;
            GameManager.Instance.UpdateReputationAmountText();

			GameObject repChangeIndicatorInstance = Instantiate(GameManager.Instance.repChangeIndicatorInPlacePrefab, transform.Find("SpiritRepChangeIndicatorSpawnPoint"));
            repChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);
            repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "- 1";
            LeanTween.moveLocalY(repChangeIndicatorInstance, 3, 0.5f).setOnComplete(() => {
                repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            });
        }
    }

    public void GrantReputation() 
    {
        // Values 0–79 give +2 reputation, and 80–99 give +3.
        int rand = Random.Range(0, 100);

        if (rand < 50) 
        {
            GameManager.Instance.reputationAmount += 2;
            GameManager.Instance.UpdateReputationAmountText();

            GameObject repChangeIndicatorInstance = Instantiate(GameManager.Instance.repChangeIndicatorInPlacePrefab, transform.parent);
            repChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);
            repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "+ 2";
            repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color32(158, 255, 176, 255);
            LeanTween.moveLocalY(repChangeIndicatorInstance, 3, 0.5f).setOnComplete(() => {
                repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            });
        } 
        else if (rand >= 50 && rand < 80) 
        {
            GameManager.Instance.reputationAmount += 2;
            GameManager.Instance.UpdateReputationAmountText();

            GameObject repChangeIndicatorInstance = Instantiate(GameManager.Instance.repChangeIndicatorInPlacePrefab, transform.parent);
            repChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);
            repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "+ 2";
            repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color32(158, 255, 176, 255);
            LeanTween.moveLocalY(repChangeIndicatorInstance, 3, 0.5f).setOnComplete(() => {
                repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            });
        }
        else 
        {
            GameManager.Instance.reputationAmount += 3;
            GameManager.Instance.UpdateReputationAmountText();

            GameObject repChangeIndicatorInstance = Instantiate(GameManager.Instance.repChangeIndicatorInPlacePrefab, transform.parent);
            repChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);
            repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "+ 3";
            repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color32(158, 255, 176, 255);
            LeanTween.moveLocalY(repChangeIndicatorInstance, 3, 0.5f).setOnComplete(() => {
                repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            });
        }
    }

    public void DimScreen() 
    {
        LeanTween.alphaCanvas(GameObject.Find("DarkSpiritVignette").GetComponent<CanvasGroup>(), 0.99f, 5f).setEase(LeanTweenType.easeOutQuint);
	}

    public void SpeedUpTime() 
    {
        GameManager.Instance.isTimeSpiritOnScreen = true;
    }

    public void LockChest() 
    {
        GameManager.Instance.isChainSpiritOnScreen = true;
        GameObject.Find("Chest").GetComponent<ReactToPointer>().TooltipMessage = "Chain Spirit is preventing you from opening the chest!";
    }

    public void GrantOddity(int tier) 
    {
        GameObject instantiatedOddity = Instantiate(GameManager.Instance.ingredientPrefab, transform);
        // Picks a random tier-matching ingredient of type "Oddity"; in the demo, only ingredients
        // marked IncludedInDemo are eligible.
        Ingredient reward = DemoManager.instance.IsDemo() ? GameManager.Instance.ingredients.GetIngredientsByTier(tier).Where(ingredient => ingredient.IncludedInDemo && ingredient.Type == "Oddity").ToList()[Random.Range(0, GameManager.Instance.ingredients.GetIngredientsByTier(tier).Where(ingredient => ingredient.IncludedInDemo && ingredient.Type == "Oddity").ToList().Count)] : GameManager.Instance.ingredients.GetIngredientsByTier(tier).Where(ingredient => ingredient.Type == "Oddity").ToList()[Random.Range(0, GameManager.Instance.ingredients.GetIngredientsByTier(tier).Where(ingredient => ingredient.Type == "Oddity").ToList().Count)];
        instantiatedOddity.GetComponent<IngredientInfo>().ingredient = reward;
        // The slot index is the last character of the parent's name minus 1: a parent name ending
        // in "3" selects customerTargetSlots[2]; only single digits 1–9 map to a slot.
        Transform targetSlot = GameManager.Instance.customerTargetSlots[int.Parse(transform.parent.name.Substring(transform.parent.name.Length - 1)) - 1];
        instantiatedOddity.transform.SetParent(targetSlot);
		// Resets the scale after reparenting so the item keeps its normal size inside the slot.
		instantiatedOddity.transform.localScale = Vector3.one;
        LeanTween.move(instantiatedOddity, targetSlot, 0.5f).setEaseOutBounce().setOnComplete(() => {
            instantiatedOddity.transform.SetParent(targetSlot);
        });
    }

    public void LeaveGold(int amount) 
    {
        GameObject instantiatedCoinPile = Instantiate(GameManager.Instance.coinPilePrefab, transform);
        GameAudioManager.instance.Play("NPCDropsCoins");
        instantiatedCoinPile.GetComponent<CoinPile>().amount = amount;
        Transform targetSlot = GameManager.Instance.customerTargetSlots[int.Parse(transform.parent.name.Substring(transform.parent.name.Length - 1)) - 1];
        instantiatedCoinPile.transform.SetParent(targetSlot);
		instantiatedCoinPile.transform.localScale = Vector3.one;
        LeanTween.move(instantiatedCoinPile, targetSlot, 0.5f).setEaseOutBounce().setOnComplete(() => {
            instantiatedCoinPile.transform.SetParent(targetSlot);

            // With the collector upgrade, the pile starts collecting itself once it has landed.
            if (GameManager.Instance.isCollectorUpgradeUsed) 
            {
                instantiatedCoinPile.GetComponent<CoinPile>().StartCollectCoinPileCoroutine();
            } 
        });
    }
}
