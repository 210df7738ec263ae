/*
 * Runs a familiar's sleep-and-hunger cycle. On enable it sleeps and schedules GetHungry after a
 * random delay. GetHungry wakes it, shows the hunger indicator, and then starts Count once per
 * second. Count advances counter only while no dialogue or tutorial is up and the Shop exists;
 * UpdateExclamationIndicator meows at 7, 14 and 21 ticks, and at 28 it takes 10 reputation and
 * stops counting. Clicks pet the cat whether it is asleep or awake and tally pets toward an
 * achievement. All animations play on track 0 of the SkeletonGraphic on the first child.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Spine.Unity;
using TMPro;
using System.Collections.Generic;

public class FamiliarHunger : MonoBehaviour, IPointerClickHandler
{
    public List<AudioSource> meowSounds = new List<AudioSource>();
    public List<AudioSource> purrSounds = new List<AudioSource>();
    public GameObject hungerIndicator;

    /// <summary>
    /// Lower bound of the delay before GetHungry fires. OnEnable overwrites it with 25 or 20
    /// seconds, while hungerRangeMax keeps its Inspector value.
    /// </summary>
    public float hungerRangeMin;
    public float hungerRangeMax;

    /// <summary>
    /// True from OnEnable until the indicator fade in GetHungry completes. Both click handling and
    /// Count branch on it.
    /// </summary>
    public bool isSleeping;

    public AudioSource starveSound;

    /// <summary>
    /// Seconds of unattended hunger, advanced by Count. UpdateExclamationIndicator reacts at 7, 14,
    /// 21 and 28 and resets it to 0 at 28.
    /// </summary>
    public int counter;

    private void OnEnable()
    {
        hungerIndicator.SetActive(false);

        transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "cat-sleep-idle", true);
        isSleeping = true;

        // The upgrade raises the minimum delay from 20 to 25 seconds. For example, with
        // hungerRangeMax at 40 the delay is drawn from 25–40 instead of 20–40.
        if (GameManager.Instance.isDeliciousFoodUpgradeUsed)
        {
            hungerRangeMin = 25f;
        }
        else
        {
            hungerRangeMin = 20f;
        }

        Invoke("GetHungry", Random.Range(hungerRangeMin, hungerRangeMax));
    }

    public void GetHungry()
    {
        // Skipped if the indicator is already showing, or if the Shop object is absent or its
        // timer has run out. The null check comes first, so GetComponent is not reached for a
        // missing Shop.
        if (!hungerIndicator.activeInHierarchy && GameObject.Find("Shop") != null && GameObject.Find("Shop").GetComponent<ShopTimer>().remainingTime > 0)
        {
            hungerIndicator.SetActive(true);

            transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "cat-wake-up", false);
            transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.AddAnimation(0, "cat-idle", true, 0);

            // Hunger becomes active and counting starts only after the 0.25 s fade finishes. Count
            // first runs 1 s later and then every second.
            LeanTween.alphaCanvas(hungerIndicator.GetComponent<CanvasGroup>(), 1.0f, 0.25f).setOnComplete(() =>
            {
                isSleeping = false;
                counter = 0;
                InvokeRepeating("Count", 1, 1);
            });
        }

        // Runs whether or not the hunger branch above was taken.
        if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
        {
            TutorialManager.Instance.ShowTutorial(9001);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isSleeping) // If familiar is asleep
        {
            // Petting only plays while the sleep idle loop is current, so clicks during a petting
            // or wake-up animation play no animation or sound.
            if (transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.GetCurrent(0).Animation.Name == "cat-sleep-idle")
            {
                GameAudioManager.instance.Play(purrSounds[Random.Range(0, purrSounds.Count)]);
                transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "cat-sleep-petting", false);
                transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.AddAnimation(0, "cat-sleep-idle", true, 0);
            }
            
        }
        else
        {
            if (transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.GetCurrent(0).Animation.Name == "cat-idle")
            {
                GameAudioManager.instance.Play(purrSounds[Random.Range(0, purrSounds.Count)]);
                transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "cat-wake-petting", false);
                transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.AddAnimation(0, "cat-idle", true, 0);
            }
            
        }

        // The pet tally rises on every click, even when no petting plays. Once it reaches 100,
        // each further click calls Achieve again.
        GameManager.Instance.numOfTimesFamiliarPet++;
        if (GameManager.Instance.numOfTimesFamiliarPet >= 100)
        {
            SteamAchievementManager.Instance.Achieve("Achievement35");
        }
    }

    public void Count()
    {
        // Ticks are skipped, not reset, while a dialogue box or tutorial is showing or the Shop is
        // gone, so hunger pauses rather than restarts.
        if (!GameManager.Instance.isDisplayingDialogueBox && !isSleeping && !GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled && GameObject.Find("Shop") != null)
        {
            counter += 1;
            UpdateExclamationIndicator();
        }
    }

    private void UpdateExclamationIndicator()
    {
        // Each threshold is hit on its own tick. At 7, 14 and 21 seconds the cat meows and plays
        // the hungry animation; at 28 the starve penalty applies.
        if (counter == 28)
        {
            GameAudioManager.instance.Play(starveSound);

            GameManager.Instance.reputationAmount -= 10;
            GameManager.Instance.UpdateReputationAmountText();
            // A "- 10" marker spawns at FamiliarRepChangeSpawnPoint, rises 5 units over 1.5 s,
            // then fades and destroys itself.
            GameObject repChangeIndicatorInstance = Instantiate(GameManager.Instance.repChangeIndicatorInPlacePrefab, GameObject.Find("FamiliarRepChangeSpawnPoint").transform);
            repChangeIndicatorInstance.transform.localScale = Vector3.one * 1.25f;
            repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "- 10";
            LeanTween.moveLocalY(repChangeIndicatorInstance, 5f, 1.5f).setOnComplete(() =>
            {
                repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            });

            // Cancelling Count ends this hunger cycle. In this class only a later GetHungry starts
            // it again, and that requires the indicator to be inactive.
            CancelInvoke("Count");
            counter = 0;
            transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "cat-hungry", false);
            transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.AddAnimation(0, "cat-idle", true, 0);
        }
        else if (counter == 21)
        {
            GameAudioManager.instance.Play(meowSounds[Random.Range(0, meowSounds.Count)]);
            transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "cat-hungry", false);
            transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.AddAnimation(0, "cat-idle", true, 0);
        }
        else if (counter == 14)
        {
            GameAudioManager.instance.Play(meowSounds[Random.Range(0, meowSounds.Count)]);
            transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "cat-hungry", false);
            transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.AddAnimation(0, "cat-idle", true, 0);
        }
        else if (counter == 7)
        {
            GameAudioManager.instance.Play(meowSounds[Random.Range(0, meowSounds.Count)]);
            transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "cat-hungry", false);
            transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.AddAnimation(0, "cat-idle", true, 0);
        }
    }
}
