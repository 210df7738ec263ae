/*
 * Implements a sleeping or dreaming sheep customer that counts down to leaving, spawns Z bubbles
 * while asleep, and when woken pays a random reward and fades out. Wake-ups come from SleepingGuyZ
 * clicks and from the shop's sandman upgrade; both call WakeUp, which blocks a second run. Start
 * also resets the shared wake-up probability on GameManager, which SleepingGuyZ raises on each
 * click.
 */
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SleepingGuy : MonoBehaviour
{
    public GameObject zPrefab;
    public float dreamCastAwayDuration = 3f;

    public List<GameObject> zones = new List<GameObject>();
    public List<string> zoneNames = new List<string>();
    public List<Color> zoneColors = new List<Color>();

    public Sprite awakeSprite;

    public float dreamCastAwayTimer;
    public bool didCrystalOrbLeave;

    public int leaveDuration;
    public bool didWakeUp;

    /// <summary>
    /// Runs once a second, and seconds spent with a dialogue box open do not count. It acts only
    /// when leaveDuration reaches exactly 0.
    /// </summary>
    public void Countdown()
    {
        if (!GameManager.Instance.isDisplayingDialogueBox)
        {
            leaveDuration--;
        }

        if (leaveDuration == 0)
        {
            GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
        }
    }

    void Start()
    {
        if (GameManager.Instance.currentDifficultyMode == "Chill")
        {
            // Chill mode lengthens the wait by half, truncated toward zero; for example, 25
            // becomes 37.
            leaveDuration = (int)(leaveDuration * 1.5f);
        }

        if (!gameObject.CompareTag("DreamingSheep"))
        {
            // Integer Random.Range excludes its upper bound, so Range(1, 2) is 1 and a Z spawns
            // every second after the first.
            InvokeRepeating("SpawnZ", 1f, UnityEngine.Random.Range(1, 2));
        }

        if (gameObject.CompareTag("DreamingSheep"))
        {
            // Gives each zone a different name drawn at random from zoneNames, removing each pick.
            // zoneNames needs at least as many entries as there are zones.
            foreach (GameObject zone in zones)
            {
                string zoneName = zoneNames[UnityEngine.Random.Range(0, zoneNames.Count)];
                zone.name = zoneName;

                zoneNames.Remove(zoneName);
            }
        }

        if (!GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
        {
            InvokeRepeating("Countdown", 1f, 1f);
        }

        // Every new sheep resets the shared probability to 35, or to 50 in Chill, which discards
        // earlier click increases.
        GameManager.Instance.sleepingSheepWakeUpProbability = 35;
        if (GameManager.Instance.currentDifficultyMode == "Chill")
        {
            GameManager.Instance.sleepingSheepWakeUpProbability = 50;
        }
    }

    void Update()
    {
        // The meter drains only after didCrystalOrbLeave is set and something else has put
        // dreamCastAwayTimer strictly between 0 and dreamCastAwayDuration. Once the timer reaches
        // 0, the meter stops updating.
        if (gameObject.CompareTag("DreamingSheep") && didCrystalOrbLeave && dreamCastAwayTimer < dreamCastAwayDuration && dreamCastAwayTimer > 0f)
        {
            dreamCastAwayTimer -= Time.deltaTime;
            transform.Find("Order").Find("FortuneTellingMeterParent").Find("FortuneTellingMeter").GetComponent<Image>().fillAmount = Mathf.Clamp01(dreamCastAwayTimer / dreamCastAwayDuration);
        }
    }

    public void SpawnZ()
    {
        Instantiate(zPrefab, transform);
    }

    public void WakeUp()
    {
        if (!didWakeUp)
        {
            didWakeUp = true;
            StartCoroutine("WakeUpCoroutine");
        }
    }

    IEnumerator WakeUpCoroutine()
    {
        // Cancels both SpawnZ and Countdown, so the sheep makes no new Zs and cannot leave partway
        // through the wake animation.
        CancelInvoke();

        GameManager.Instance.numOfSheepsWokenUp++;
        if (GameManager.Instance.numOfSheepsWokenUp >= 50)
        {
            SteamAchievementManager.Instance.Achieve("Achievement13");
        }

        if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled && GameManager.Instance.numOfSheepsWokenUp == 1)
        {
            GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().SpawnCustomerWithType(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().merchantPrefab);
        }

        // After 0.2 s, fades every Z-tagged object in the scene, not only this sheep's.
        foreach (var z in GameObject.FindGameObjectsWithTag("Z"))
        {
            LeanTween.delayedCall(0.2f, () =>
            {
                z.GetComponent<FadeAndDestroy>().FadeAndDestroyObject();
            });
        }

        transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "sleep-to-wake", false);
        transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.AddAnimation(0, "wake-idle", true, 0);

        GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("SheepWake").GetComponent<AudioSource>());

        if (GameObject.Find("SheepInitial(Clone)") != null)
            Destroy(GameObject.Find("SheepInitial(Clone)"));

        if (gameObject.tag == "DreamingSheep")
        {
            // A dreaming sheep leaves 8 gold whichever range the roll falls in.
            int swheepDice = UnityEngine.Random.Range(0, 100);
            if (swheepDice < 50)
            {
                GetComponent<Customer>().LeaveGold(8);
            }
            else if (swheepDice >= 50 && swheepDice < 80)
            {
                GetComponent<Customer>().LeaveGold(8);
            }
            else
            {
                GetComponent<Customer>().LeaveGold(8);
            }
        }
        else
        {
            // Roll from 0 to 99: below 50 gives 4 gold (50%), 50 to 79 gives 6 gold (30%), and 80
            // to 99 gives 2 ingredients (20%).
            int dice = UnityEngine.Random.Range(0, 100);
            if (dice < 50)
            {
                GetComponent<Customer>().LeaveGold(4);
            }
            else if (dice >= 50 && dice < 80)
            {
                GetComponent<Customer>().LeaveGold(6);
            }
            else
            {
                GetComponent<Customer>().LeaveIngredient(2);
            }
        }

        // Uses a realtime wait, so the fade-out starts 0.75 s of real time after the wake
        // animation begins, regardless of timeScale.
        yield return new WaitForSecondsRealtime(0.75f);
        GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
    }
}
