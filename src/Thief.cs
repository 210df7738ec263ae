/*
 * Drives a thief NPC that drains gold on a timer until it leaves or is hexed. Start schedules
 * StealGold and Countdown with InvokeRepeating. While the TutorialManager component is enabled,
 * only the distracting-duck branch schedules stealing, and Countdown is not scheduled at all.
 * StealGold and Countdown both pause while GameManager reports a dialogue box. HexThief ends the
 * encounter by fading the object out, updating hex counters and dropping a coin pile through
 * LeaveGold. SpawnHexTarget places hex markers on the listed target objects.
 */
using System.Collections.Generic;
using System.Linq;
using Board2D;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Thief : MonoBehaviour
{
    /// <summary>
    /// Candidate parents for hex markers. SpawnHexTarget needs at least one entry that differs from
    /// currentTarget.
    /// </summary>
    public List<GameObject> hexTargets = new List<GameObject>();
    /// <summary>
    /// The object that last received a marker. It is excluded from the next pick, so two markers in
    /// a row never share a target.
    /// </summary>
    public GameObject currentTarget;
    public GameObject hexTargetPrefab;
    /// <summary>
    /// Compared against GameManager.numOfTargetsNeededToHexThieves. Once it reaches that count,
    /// SpawnHexTarget places no more markers.
    /// </summary>
    public int numOfDismissedHexTargets;
    /// <summary>
    /// Remaining stay, in seconds of non-dialogue time, reduced by one on each Countdown tick.
    /// </summary>
    public int leaveDuration;
    /// <summary>
    /// While true, StealGold skips its deduction.
    /// </summary>
    public bool isWandPointed = false;

    public void Countdown()
    {
        if (GameManager.Instance.isDisplayingDialogueBox == false)
        {
            leaveDuration -= 1;
        }

        // Departure triggers only when the value lands exactly on zero. For example, starting at
        // 3, the thief leaves on the third tick that has no dialogue.
        if (leaveDuration == 0)
        {
            GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            if (GameObject.Find("Wand").GetComponent<Coffee.UIEffects.UIEffect>().enabled == true)
            {
                GameObject.Find("Wand").GetComponent<Coffee.UIEffects.UIEffect>().enabled = false;
                GameObject.Find("Wand").GetComponent<Coffee.UIEffects.UIEffectTweener>().enabled = false;
            }
        }
    }

    void Start()
    {
        // With the duck upgrade, stealing starts after a fixed 3.5 s instead of thiefInitialDelay,
        // and this branch runs even during the tutorial. The repeat interval is
        // thiefStealingFrequency either way.
        if (GameManager.Instance.isDistractingDuckUpgradeUsed)
        {
            InvokeRepeating("StealGold", 3.5f, CustomerSpawner.Instance.thiefStealingFrequency);
        }
        else if (!GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
        {
            InvokeRepeating(nameof(StealGold), CustomerSpawner.Instance.thiefInitialDelay, CustomerSpawner.Instance.thiefStealingFrequency);
        }
        
        // During the tutorial no Countdown is scheduled, so the thief stays until hexed. Tutorial
        // 9009 in TutorialInfo starts the StealGold repeater separately.
        if (!GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
        {
            InvokeRepeating(nameof(Countdown), 1f, 1f);
        }
    }

    public void StealGold()
    {
        if (isWandPointed == false && GameManager.Instance.isDisplayingDialogueBox == false)
        {
            // A flat 5 gold per tick, matching the "- 5" shown on the indicator below.
            GameManager.Instance.goldAmount -= 5;
            GameManager.Instance.UpdateGoldAmountText();
            // The indicator is parented to the thief's spawn-point child and sized 100x100. It
            // rises 3 local units over 0.5 s and then fades out.
            GameObject goldChangeIndicatorInstance = Instantiate(GameManager.Instance.goldChangeIndicatorInPlacePrefab, transform.Find("ThiefGoldChangeIndicatorSpawnPoint"));
            goldChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);
            goldChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "- 5";
            LeanTween.moveLocalY(goldChangeIndicatorInstance, 3f, 0.5f).setOnComplete((() =>
            {
                goldChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            }));
        }
    }

    private void OnDisable()
    {
        // Cancels both repeaters from Start, plus any StealGold repeater started on this component
        // from TutorialInfo, so a disabled or destroyed thief stops stealing and counting.
        CancelInvoke();
    }

    public void LeaveGold(int amount)
    {
        GameObject instantiatedCoinPile = Instantiate(GameManager.Instance.coinPilePrefab, transform);
        GameAudioManager.instance.Play("NPCDropsCoins");
        instantiatedCoinPile.GetComponent<CoinPile>().amount = amount;
        // Picks the target slot from only the last character of the parent's name. For example, a
        // parent whose name ends in '3' selects customerTargetSlots[2].
        Transform targetSlot = GameManager.Instance.customerTargetSlots[(int.Parse(transform.parent.name[^1].ToString()) - 1)];
        instantiatedCoinPile.transform.SetParent(targetSlot);
        instantiatedCoinPile.transform.localScale = Vector3.one;
        // The pile is reparented to the slot and then tweened to it. On arrival it is parented
        // again and, with the collector upgrade, starts collecting itself.
        LeanTween.move(instantiatedCoinPile, targetSlot, 0.5f).setEaseOutBounce().setOnComplete((() =>
        {
            instantiatedCoinPile.transform.SetParent(targetSlot);
            if (GameManager.Instance.isCollectorUpgradeUsed)
            {
                instantiatedCoinPile.GetComponent<CoinPile>().StartCollectCoinPileCoroutine();
            }
        }));
    }

    public void SpawnHexTarget()
    {
        if (numOfDismissedHexTargets < GameManager.Instance.numOfTargetsNeededToHexThieves)
        {
            // Picks uniformly among targets other than currentTarget. With targets A, B and C and
            // currentTarget B, the pick is A or C.
            GameObject target = hexTargets.Where(target => target != currentTarget).ToList()[Random.Range(0, hexTargets.Where(target => target != currentTarget).ToList().Count)];
            currentTarget = target;
            Instantiate(hexTargetPrefab, target.transform);
        }
    }

    public void HexThief()
    {
        // Also removes the object named ThiefInitial(Clone) when one is present.
        if (GameObject.Find("ThiefInitial(Clone)") != null)
        {
            Destroy(GameObject.Find("ThiefInitial(Clone)"));
        }

        GameManager.Instance.numOfThievesHexed += 1;
        // The achievement call repeats on every hex once the running count is 50 or more.
        if (GameManager.Instance.numOfThievesHexed >= 50)
        {
            SteamAchievementManager.Instance.Achieve("Achievement9");
        }
        
        // During the tutorial the first hex shows tutorial 9010. When that message closes,
        // TutorialInfo spawns the sleeping customer.
        if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled == true && GameManager.Instance.numOfThievesHexed == 1)
        {
            TutorialManager.Instance.ShowTutorial(9010);
        }
        
        GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
        // The ritual and the frog jar upgrade each drop 50 gold on their own, so with both active
        // two piles of 50 appear and the random drop below is skipped.
        if (GameManager.Instance.activeRitualId == 6104)
        {
            GetComponent<Thief>().LeaveGold(50);
        }
        
        if (GameManager.Instance.isFrogJarUpgradeUsed)
        {
            GetComponent<Thief>().LeaveGold(50);
        }

        if (GameManager.Instance.activeRitualId != 6104 && GameManager.Instance.isFrogJarUpgradeUsed == false)
        {
            // Random.Range on ints excludes the upper bound, giving 0–99. Values 0–49 drop 4 gold
            // (50%), 50–79 drop 6 gold (30%), and 80–99 drop 10 gold (20%).
            int randomGoldIndex = Random.Range(0, 100);
            if (randomGoldIndex < 50)
            {
                LeaveGold(4);
            }
            else if (randomGoldIndex >= 50 && randomGoldIndex < 80)
            {
                LeaveGold(6);
            }
            else
            {
                LeaveGold(10);
            }
        }
        
        // Switches off the wand's UIEffect and its tweener together, as Countdown does when the
        // thief leaves.
        if (GameObject.Find("Wand").GetComponent<Coffee.UIEffects.UIEffect>().enabled == true)
        {
            GameObject.Find("Wand").GetComponent<Coffee.UIEffects.UIEffect>().enabled = false;
            GameObject.Find("Wand").GetComponent<Coffee.UIEffects.UIEffectTweener>().enabled = false;
        }
    }
}
