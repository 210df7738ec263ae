/*
 * When the coven object is enabled, it marks itself as the current scene, applies
 * familiarity-based unlocks and checks every eligible quest to decide whether the quest board
 * alert should show. Everything else runs at most once per in-game day, gated by
 * covenLastInteractedDay. That daily pass forces witch 1001 to familiarity 12, shows one-time
 * ending panels with achievements, and rebuilds the pool of unlocked witch ids. It then fills each
 * spawn point with a newly instantiated witch drawn from that pool without repeats. Witches
 * already at 12 get their interaction buttons cut down to a gift or talk option. All persistent
 * state is read from and written to GameManager.Instance.
 */
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;

public class CovenManager : MonoBehaviour
{
    /// <summary>
    /// Each spawn point holds at most one witch; on a new day its first child is destroyed and a
    /// new witch is placed under it.
    /// </summary>
    public List<GameObject> witchSpawnPoints;
    public GameObject witchPrefab;
    public string selectedInteraction;
    public Transform interactedWitchSlot;
    public GameObject alertLeftWitch;
    public GameObject alertRightWitch;

    /// <summary>
    /// Rebuilt on each new day. An id is removed as soon as its witch is placed, so the same witch
    /// cannot fill two spawn points in one day.
    /// </summary>
    public List<int> availableWitchIds = new List<int>();

    /// <summary>
    /// Runs on every enable, but the spawning block further down is skipped on repeat visits within
    /// the same day.
    /// </summary>
    private void OnEnable()
    {
        // The welcome message is parented under the scene object named "Coven", which
        // GameObject.Find only locates while it is active.
        if (GameManager.Instance.didStartWithTutorial && !GameManager.Instance.didShowWelcomeToCovenMessage)
        {
            Instantiate(
                GameManager.Instance.welcomeToCovenMessagePrefab,
                GameObject.Find("Coven").transform
            );
        }

        GameManager.Instance.currentScene = this.gameObject;
        // Unlocks are reapplied on every enable, not only on new days. The wand part adds a name
        // only when it is missing from the list.
        CheckForUnlocks();
        // In the demo, only quests flagged AvailableInDemo are evaluated, so full-game quests
        // never raise the alert there.
        foreach (Quest quest in DemoManager.instance.IsDemo()
                     ? GameManager.Instance.quests.quests.Where(quest => quest.AvailableInDemo).ToList()
                     : GameManager.Instance.quests.quests)
        {
            TrackProgress(quest.Id);
        }

        // covenLastInteractedDay is stamped at the end of this block, so re-enabling the coven
        // later the same day skips everything inside it.
        if (GameManager.Instance.covenLastInteractedDay != GameManager.Instance.day)
        {
            // This runs before both "all witches at 12" checks below, so witch 1001 can never hold
            // those checks back. That witch is also removed from the spawn pool further down.
            GameManager.Instance.witchFamiliarityLevels[1001] = 12;
            GameManager.Instance.didEnterTheCoven = true;
            SteamAchievementManager.Instance.Achieve("Achievement29");

            // The panel needs at least 1000 reputation. The flag set just after it keeps the panel
            // and achievement to a single showing.
            if (GameManager.Instance.reputationAmount >= 1_000 && !GameManager.Instance.didShowSupremeWitchEnding)
            {
                GameObject endingPanel = Instantiate(GameManager.Instance.supremeWitchEndingPanel,
                    GameObject.Find("Coven").transform);
                // This tweens the CanvasGroup of the instance created just above.
                LeanTween.alphaCanvas(
                    endingPanel.GetComponent<CanvasGroup>(), 1.0f, 0.25f);
                GameManager.Instance.didShowSupremeWitchEnding = true;
                SteamAchievementManager.Instance.Achieve("Achievement49");
            }

            // All() scans every entry in witchFamiliarityLevels, which includes the 1001 entry
            // forced to 12 above.
            if (GameManager.Instance.witchFamiliarityLevels.All(witch => witch.Value >= 12) &&
                !GameManager.Instance.didShowAllWitchesMaxRelationEnding)
            {
                GameObject endingPanel = Instantiate(GameManager.Instance.allWitchesMaxRelationEndingPanel,
                    GameObject.Find("Coven").transform);
                // Fades the new panel's CanvasGroup to full opacity over 0.25 seconds.
                LeanTween.alphaCanvas(
                    endingPanel.GetComponent<CanvasGroup>(), 1.0f, 0.25f);
                GameManager.Instance.didShowAllWitchesMaxRelationEnding = true;
                SteamAchievementManager.Instance.Achieve("Achievement50");
            }

            // Unlike the ending panel, this has no once-only flag. The two witch alerts are
            // re-shown on every new day once all witches are maxed.
            if (GameManager.Instance.witchFamiliarityLevels.All(witch => witch.Value >= 12))
            {
                alertLeftWitch.GetComponent<CanvasGroup>().alpha = 1f;
                alertRightWitch.GetComponent<CanvasGroup>().alpha = 1f;
                alertLeftWitch.SetActive(true);
                alertRightWitch.SetActive(true);
            }

            // The altar alert is shown on every new day with no condition.
            GameManager.Instance.alertAltarofWishes.GetComponent<CanvasGroup>().alpha = 1f;
            GameManager.Instance.alertAltarofWishes.SetActive(true);

            selectedInteraction = string.Empty;
            availableWitchIds.Clear();

            // Pairs the i-th witch with the i-th key of witchFamiliarityLevels. The witch list
            // order must therefore match the dictionary's key order, and the dictionary needs at
            // least as many keys as there are witches. The demo test uses the witch, while the
            // unlock test uses the key.
            for (int i = 0; i < GameManager.Instance.witches.witches.Count; i++)
            {
                Witch witch = GameManager.Instance.witches.witches[i];
                int witchId = GameManager.Instance.witchFamiliarityLevels.Keys.ToList()[i];

                if (!DemoManager.instance.IsDemo() || witch.AvailableInDemo)
                {
                    if (GameManager.Instance.unlockedWitchesAtCoven.Contains(witchId))
                    {
                        availableWitchIds.Add(witchId);
                    }
                }
            }

            // Witch 1001 is never spawned, even when it is unlocked.
            availableWitchIds.RemoveAll(id => id == 1001);

            // Clears any leftover "Ingredient(Clone)" objects directly under this object before
            // the new day's witches appear.
            foreach (Transform child in transform)
            {
                if (child.name.Contains("Ingredient(Clone)"))
                {
                    Destroy(child.gameObject);
                }
            }

            foreach (GameObject witchSpawnPoint in witchSpawnPoints)
            {
                // Only the first child is destroyed. Unity defers Destroy until the end of the
                // frame, so the old witch still exists while the new one is instantiated beside
                // it.
                if (witchSpawnPoint.transform.childCount != 0)
                {
                    Destroy(witchSpawnPoint.transform.GetChild(0).gameObject);
                }

                // Once the pool runs dry, the remaining spawn points stay empty and each logs this
                // warning. For example, three spawn points and two ids leave the third point
                // empty.
                if (availableWitchIds.Count > 0)
                {
                    GameObject instantiatedWitch = Instantiate(witchPrefab,
                        witchSpawnPoint.transform);

                    // The point named "WitchSpawnPoint1" prefers a witch still below 12. Spawn
                    // points are visited in list order, so earlier points may already have taken
                    // those witches out of the pool. The unlocked test repeats the filter already
                    // applied when the pool was built.
                    if (witchSpawnPoint.name == "WitchSpawnPoint1" && availableWitchIds.Any(
                            id => GameManager.Instance.unlockedWitchesAtCoven.Contains(id) &&
                                  GameManager.Instance.witchFamiliarityLevels[id] < 12))
                    {
                        // Only reached when some witch in availableWitchIds is unlocked and below
                        // 12, so sortedWitches always holds at least one id.
                        List<int> sortedWitches = availableWitchIds.Where(id =>
                            GameManager.Instance.unlockedWitchesAtCoven.Contains(id) &&
                            GameManager.Instance.witchFamiliarityLevels[id] < 12).ToList();
                        // The integer overload of Random.Range excludes its upper bound, so the
                        // index falls in [0, Count). With 3 candidates it picks 0, 1 or 2.
                        instantiatedWitch.GetComponent<WitchInfo>().witch =
                            GameManager.Instance.witches.GetWitchById(
                                sortedWitches[Random.Range(0, sortedWitches.Count)]);
                    }
                    else
                    {
                        // The fallback picks uniformly among every id still in the pool, whatever
                        // its familiarity level.
                        instantiatedWitch.GetComponent<WitchInfo>().witch =
                            GameManager.Instance.witches.GetWitchById(
                                availableWitchIds.ToList()[
                                    Random.Range(0, availableWitchIds.ToList().Count)]);
                    }

                    // Removing the placed id here is what keeps later spawn points from repeating
                    // this witch.
                    availableWitchIds.RemoveAll(id => id == instantiatedWitch.GetComponent<WitchInfo>().witch.Id);

                    // Only witches at 12 or more have their interactions changed. Lower witches
                    // keep the interactions the prefab was built with.
                    if (GameManager.Instance.witchFamiliarityLevels[
                            instantiatedWitch.GetComponent<WitchInfo>().witch.Id] >= 12)
                    {
                        foreach (Transform child in instantiatedWitch.transform.Find("Interactions"))
                        {
                            // Every interaction child is hidden first, then at most one of
                            // TakeGift or TalkButton is turned back on.
                            child.gameObject.SetActive(false);

                            if (child.name.Contains("TakeGift"))
                            {
                                // TakeGift shows while some witch is still below 12 and this
                                // witch's completion flag is false. witchCompletionInfoList must
                                // hold an entry for this witch id.
                                if (!GameManager.Instance.witchFamiliarityLevels.All(witch => witch.Value >= 12) &&
                                    !GameManager.Instance.witchCompletionInfoList[
                                        instantiatedWitch.GetComponent<WitchInfo>().witch.Id])
                                {
                                    child.gameObject.SetActive(true);
                                }
                            }

                            if (child.name.Contains("TalkButton"))
                            {
                                // TalkButton uses the same "not all maxed" test but needs the
                                // completion flag to be true. Once every witch is at 12, neither
                                // button shows.
                                if (!GameManager.Instance.witchFamiliarityLevels.All(
                                        witch => witch.Value >= 12) && GameManager.Instance.witchCompletionInfoList[
                                        instantiatedWitch.GetComponent<WitchInfo>().witch.Id])
                                {
                                    child.gameObject.SetActive(true);
                                }
                            }
                        }
                    }
                }
                else
                {
                    Debug.LogWarning("No witches available with familiarity level < 12!");
                }
            }

            // Stamps the day so the block above is not repeated until the day value changes.
            GameManager.Instance.covenLastInteractedDay = GameManager.Instance.day;
        }
    }

    /// <summary>
    /// Unlocks are cumulative over three familiarity thresholds: 4, 8 and 12. Each unlockable id is
    /// the witch id as text with "01", "02" or "03" appended, then parsed back to an int. For
    /// example, witch 1003 at familiarity 9 unlocks 100301 and 100302 plus "Void Wand". First()
    /// throws if a witch has no familiarity entry.
    /// </summary>
    public void CheckForUnlocks()
    {
        foreach (Witch witch in GameManager.Instance.witches.witches)
        {
            KeyValuePair<int, int> witchFamiliarityLevel =
                GameManager.Instance.witchFamiliarityLevels.First(x => x.Key == witch.Id);
            string unlockableId = string.Empty;

            if (witchFamiliarityLevel.Value >= 4)
            {
                unlockableId = witch.Id + "01";
                UnlockablesManager.Instance.UnlockUnlockable(int.Parse(unlockableId));
                // Only the first threshold grants a wand. Ids 1001 and 1002 map to the same wand,
                // and ids outside 1001–1012 grant none.
                switch (witch.Id)
                {
                    case 1001:
                        if (!GameManager.Instance.unlockedWands.Contains("Luminous Wand"))
                        {
                            GameManager.Instance.unlockedWands.Add("Luminous Wand");
                        }

                        break;
                    case 1002:
                        if (!GameManager.Instance.unlockedWands.Contains("Luminous Wand"))
                        {
                            GameManager.Instance.unlockedWands.Add("Luminous Wand");
                        }

                        break;
                    case 1003:
                        if (!GameManager.Instance.unlockedWands.Contains("Void Wand"))
                        {
                            GameManager.Instance.unlockedWands.Add("Void Wand");
                        }

                        break;
                    case 1004:
                        if (!GameManager.Instance.unlockedWands.Contains("Earthen Wand"))
                        {
                            GameManager.Instance.unlockedWands.Add("Earthen Wand");
                        }

                        break;
                    case 1005:
                        if (!GameManager.Instance.unlockedWands.Contains("Elemental Wand"))
                        {
                            GameManager.Instance.unlockedWands.Add("Elemental Wand");
                        }

                        break;
                    case 1006:
                        if (!GameManager.Instance.unlockedWands.Contains("Elder Wand"))
                        {
                            GameManager.Instance.unlockedWands.Add("Elder Wand");
                        }

                        break;
                    case 1007:
                        if (!GameManager.Instance.unlockedWands.Contains("Lunar Wand"))
                        {
                            GameManager.Instance.unlockedWands.Add("Lunar Wand");
                        }

                        break;
                    case 1008:
                        if (!GameManager.Instance.unlockedWands.Contains("Solar Wand"))
                        {
                            GameManager.Instance.unlockedWands.Add("Solar Wand");
                        }

                        break;
                    case 1009:
                        if (!GameManager.Instance.unlockedWands.Contains("All-Purpose Wand"))
                        {
                            GameManager.Instance.unlockedWands.Add("All-Purpose Wand");
                        }

                        break;
                    case 1010:
                        if (!GameManager.Instance.unlockedWands.Contains("Celestial Wand"))
                        {
                            GameManager.Instance.unlockedWands.Add("Celestial Wand");
                        }

                        break;
                    case 1011:
                        if (!GameManager.Instance.unlockedWands.Contains("Clockwork Wand"))
                        {
                            GameManager.Instance.unlockedWands.Add("Clockwork Wand");
                        }

                        break;
                    case 1012:
                        if (!GameManager.Instance.unlockedWands.Contains("Smart Wand"))
                        {
                            GameManager.Instance.unlockedWands.Add("Smart Wand");
                        }

                        break;
                }
            }

            if (witchFamiliarityLevel.Value >= 8)
            {
                unlockableId = witch.Id + "02";
                UnlockablesManager.Instance.UnlockUnlockable(int.Parse(unlockableId));
            }

            if (witchFamiliarityLevel.Value >= 12)
            {
                unlockableId = witch.Id + "03";
                UnlockablesManager.Instance.UnlockUnlockable(int.Parse(unlockableId));
            }
        }
    }

    /// <summary>
    /// Turns a quest id into a completion fraction. Counters are divided by their target, and flags
    /// give 0 or 1. The fraction is not stored; it only decides whether the quest board alert is
    /// raised. Ids with no branch keep progress 0.
    /// </summary>
    private void TrackProgress(int id)
    {
        float progress = 0.0f;

        if (id == 1101)
        {
            // The divisor is a float literal, so the division is fractional. For example, 25
            // orders give 0.5 rather than 0.
            progress = GameManager.Instance.numOfOrdersDelivered / 50.0f;
        }
        else if (id == 1102)
        {
            // Day 7 reaches exactly 1. Later days exceed 1 and are clamped below.
            progress = GameManager.Instance.day / 7.0f;
        }
        else if (id == 1103)
        {
            progress = GameManager.Instance.day / 30.0f;
        }
        else if (id == 1104)
        {
            progress = GameManager.Instance.didGiveGiftToWitch ? 1 : 0;
        }
        else if (id == 1105)
        {
            progress = GameManager.Instance.numOfSanctuaryUpgradesUnlocked / 27.0f;
        }
        else if (id == 1106)
        {
            progress = GameManager.Instance.numOfShopUpgradesUnlocked / 28f;
        }
        else if (id == 1107)
        {
            progress = GameManager.Instance.numOfWandOrdersTakenFromCoven / 10.0f;
        }
        else if (id == 1108)
        {
            // Same counter as quest 1136, which needs ten times as many coins (10000 instead of
            // 1000).
            progress = GameManager.Instance.numOfCoinsGainedFromCustomers / 1000.0f;
        }
        else if (id == 1109)
        {
            progress = GameManager.Instance.numOfThievesHexed / 50.0f;
        }
        else if (id == 1110)
        {
            progress = GameManager.Instance.numOfFamiliarsFed / 50f;
        }
        else if (id == 1111)
        {
            progress = GameManager.Instance.numOfFortunesTold / 50f;
        }
        else if (id == 1112)
        {
            progress = GameManager.Instance.numOfStainsCleaned / 50f;
        }
        else if (id == 1113)
        {
            progress = GameManager.Instance.numOfSheepsWokenUp / 50f;
        }
        else if (id == 1114)
        {
            progress = GameManager.Instance.numOfSlimeCatsRescued / 50f;
        }
        else if (id == 1115)
        {
            progress = GameManager.Instance.numOfPlantsGrown / 100f;
        }
        else if (id == 1116)
        {
            progress = GameManager.Instance.numOfOdditiesFoundInTheLake / 30f;
        }
        else if (id == 1117)
        {
            progress = GameManager.Instance.numOfCrystalsMined / 50f;
        }
        else if (id == 1118)
        {
            progress = GameManager.Instance.numOfPotionsBrewed / 50f;
        }
        else if (id == 1119)
        {
            progress = GameManager.Instance.numOfPerfectLovePotionsBrewed / 5f;
        }
        else if (id == 1120)
        {
            progress = GameManager.Instance.numOfPerfectLuckPotionsBrewed / 5f;
        }
        else if (id == 1121)
        {
            progress = GameManager.Instance.numOfPerfectHealthPotionsBrewed / 5f;
        }
        else if (id == 1122)
        {
            progress = GameManager.Instance.numOfPerfectPotionsBrewed / 100f;
        }
        else if (id == 1123)
        {
            if (DemoManager.instance.IsDemo())
            {
                // In the demo, the denominator counts only potion recipes included in the demo. A
                // zero denominator gives Infinity, which clamps to 1, or NaN when no potions are
                // unlocked either, which never equals 1.
                progress = (float)GameManager.Instance.unlockedPotions.Count /
                           (float)GameManager.Instance.recipes.GetRecipesByType("Potion").Where(x => x.IncludedInDemo).Count();
            }
            else
            {
                progress = (float)GameManager.Instance.unlockedPotions.Count /
                           (float)GameManager.Instance.recipes.GetRecipesByType("Potion").Count;
            }
        }
        else if (id == 1124)
        {
            progress = GameManager.Instance.numOfWandsCrafted / 50f;
        }
        else if (id == 1125)
        {
            progress = GameManager.Instance.numOfCustomerItemsEnchanted / 30f;
        }
        else if (id == 1126)
        {
            progress = GameManager.Instance.numOfPoisonedItemsCleaned / 30f;
        }
        else if (id == 1127)
        {
            progress = GameManager.Instance.numOfDangerousExperimentsBrewed / 5f;
        }
        else if (id == 1128)
        {
            progress = GameManager.Instance.didGiveDangerousExperimentToPaladin ? 1 : 0;
        }
        else if (id == 1129)
        {
            progress = GameManager.Instance.didEnterTheCoven ? 1 : 0;
        }
        else if (id == 1130)
        {
            // The king and queen are worth half each. Meeting only one of them gives 1 / 2.0 =
            // 0.5.
            if (GameManager.Instance.didMeetTheKing)
            {
                progress += 1;
            }

            if (GameManager.Instance.didMeetTheQueen)
            {
                progress += 1;
            }

            progress /= 2.0f;
        }
        else if (id == 1131)
        {
            progress = GameManager.Instance.didBuildStatueOfTheGoddess ? 1 : 0;
        }
        else if (id == 1132)
        {
            progress = GameManager.Instance.didBeatDarkSpirit ? 1 : 0;
        }
        else if (id == 1133)
        {
            progress = GameManager.Instance.didGetGiftFromWitch ? 1 : 0;
        }
        else if (id == 1134)
        {
            progress = GameManager.Instance.didGivePotionToJunkie ? 1 : 0;
        }
        else if (id == 1135)
        {
            progress = GameManager.Instance.numOfTimesFamiliarPet / 100f;
        }
        else if (id == 1136)
        {
            progress = GameManager.Instance.numOfCoinsGainedFromCustomers / 10000.0f;
        }
        else if (id == 1137)
        {
            progress = GameManager.Instance.didMaximizeRelationWithGoodWitch ? 1 : 0;
        }
        else if (id == 1138)
        {
            progress = GameManager.Instance.didMaximizeRelationWithBadWitch ? 1 : 0;
        }
        else if (id == 1139)
        {
            progress = GameManager.Instance.didMaximizeRelationWithWildWitch ? 1 : 0;
        }
        else if (id == 1140)
        {
            progress = GameManager.Instance.didMaximizeRelationWithShaman ? 1 : 0;
        }
        else if (id == 1141)
        {
            progress = GameManager.Instance.didMaximizeRelationWithMystic ? 1 : 0;
        }
        else if (id == 1142)
        {
            progress = GameManager.Instance.didMaximizeRelationWithLunarWitch ? 1 : 0;
        }
        else if (id == 1143)
        {
            progress = GameManager.Instance.didMaximizeRelationWithSolarWitch ? 1 : 0;
        }
        else if (id == 1144)
        {
            progress = GameManager.Instance.didMaximizeRelationWithBrewmistress ? 1 : 0;
        }
        else if (id == 1145)
        {
            progress = GameManager.Instance.didMaximizeRelationWithRitualist ? 1 : 0;
        }
        else if (id == 1146)
        {
            progress = GameManager.Instance.didMaximizeRelationWithTimekeeper ? 1 : 0;
        }
        else if (id == 1147)
        {
            progress = GameManager.Instance.didMaximizeRelationWithBookwormWitch ? 1 : 0;
        }
        else if (id == 1148)
        {
            progress = GameManager.Instance.didGiveDangerousExperimentToPotionJunkie ? 1 : 0;
        }
        else if (id == 1149)
        {
            progress = GameManager.Instance.didShowSupremeWitchEnding ? 1 : 0;
        }
        else if (id == 1150)
        {
            progress = GameManager.Instance.didShowAllWitchesMaxRelationEnding ? 1 : 0;
        }

        // The clamp lets overshooting counts still equal exactly 1. For example, 60 hexed thieves
        // give 60 / 50 = 1.2, which becomes 1.
        progress = progress >= 1 ? 1 : progress;

        // Only the alert is raised here. The quest is not added to completedQuests, so a finished
        // but unclaimed quest re-lights the board on every enable.
        if (progress == 1 && !GameManager.Instance.completedQuests.Contains(id))
        {
            GameManager.Instance.alertQuestBoard.GetComponent<CanvasGroup>().alpha = 1f;
            GameManager.Instance.alertQuestBoard.SetActive(true);
        }
    }
}
