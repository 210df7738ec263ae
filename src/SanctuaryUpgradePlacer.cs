/*
 * Fills one sanctuary slot with its assigned upgrade when PlaceUpgrade is called, which
 * SanctuaryAudioManager does for each registered placer on every scene entry. For a non-zero Id it
 * copies the upgrade's data and restarts the slot's upgradeObject with the Spine skeleton whose
 * asset name contains the id. It then builds the localized tooltip and turns on the GameManager
 * flag named after the upgrade; OnDestroy turns that flag off.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using TMPro;
using Steamworks;
using System.Reflection;
using NaughtyAttributes;
using Spine.Unity;
using Spine;

public class SanctuaryUpgradePlacer : MonoBehaviour
{
    public SanctuaryUpgrade sanctuaryUpgrade;
    public int id;
    public string category;
    public int cost;
    public string upgradeName;
    public Image upgradeImage;
    public string description;
    public string isUsedCheckVariable;
    public string localizedSanctuaryUpgradeName;
    public string localizedSanctuaryUpgradeDescription;
    public GameObject upgradeObject;

    void Start()
    {
    }

    public void PlaceUpgrade()
    {
        // Id 0 leaves the slot untouched, including the id field that the sanctuary's alert checks
        // read.
        if (sanctuaryUpgrade.Id != 0)
        {
            id = sanctuaryUpgrade.Id;
            category = sanctuaryUpgrade.Category;
            cost = sanctuaryUpgrade.Cost;
            upgradeName = sanctuaryUpgrade.Name;

            // Reads the index of the crystal's current track 0 animation within its skeleton data;
            // the crystal must have an animation on track 0.
            Spine.Animation currentAnimation = GameObject.Find("Crystal").transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.GetCurrent(0).Animation;
            int currentAnimationIndex = GameObject.Find("Crystal").transform.GetChild(0).GetComponent<SkeletonGraphic>().Skeleton.Data.Animations.IndexOf(currentAnimation);

            // Toggling the object off and on re-runs its disable and enable callbacks before the
            // new skeleton is assigned and initialized.
            upgradeObject.SetActive(false);
            upgradeObject.SetActive(true);
            // Takes the first animation asset whose name contains the id, so 5120 matches any name
            // with 5120 in it.
            upgradeObject.transform.GetChild(0).GetComponent<SkeletonGraphic>().skeletonDataAsset = GameManager.Instance.sanctuaryUpgradeAnimations.Where(animation => animation.name.Contains(id.ToString())).FirstOrDefault();
            upgradeObject.transform.GetChild(0).GetComponent<SkeletonGraphic>().Initialize(true);

            // Upgrades 5120 and 5121 follow the crystal: at index 0 or 1 they loop that same
            // animation; otherwise they play the next one once, so crystal index 2 gives a single
            // play of index 3.
            if (id == 5120 || id == 5121)
            {
                if (currentAnimationIndex == 0 || currentAnimationIndex == 1) upgradeObject.transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, GameObject.Find("Crystal").transform.GetChild(0).GetComponent<SkeletonGraphic>().Skeleton.Data.Animations.ToList()[currentAnimationIndex], true);
                else upgradeObject.transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, GameObject.Find("Crystal").transform.GetChild(0).GetComponent<SkeletonGraphic>().Skeleton.Data.Animations.ToList()[currentAnimationIndex + 1].Name, false);
            }

            // Building 5105 records the goddess statue flag and unlocks Achievement31.
            if (id == 5105)
            {
                GameManager.Instance.didBuildStatueOfTheGoddess = true;
                SteamAchievementManager.Instance.Achieve("Achievement31");
            }

            description = sanctuaryUpgrade.Description;

            localizedSanctuaryUpgradeName = (string)sanctuaryUpgrade.GetType().GetField("Name" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(sanctuaryUpgrade);
            localizedSanctuaryUpgradeDescription = (string)sanctuaryUpgrade.GetType().GetField("Description" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(sanctuaryUpgrade);
            upgradeObject.GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = "<color=white>" + localizedSanctuaryUpgradeName.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "</color><br>" + localizedSanctuaryUpgradeDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
            AssignIsUsedCheckVariable();
        }
    }

    public void AssignIsUsedCheckVariable()
    {
        isUsedCheckVariable = "is" + sanctuaryUpgrade.Name.Replace(" ", "") + "UpgradeUsed";

        EnableUpgradeEffect();
    }

    void OnDestroy()
    {
        DisableUpgradeEffect();
    }

    public void DisableUpgradeEffect()
    {
        if (GameManager.Instance.GetType().GetField(isUsedCheckVariable) != null)
        {
            GameManager.Instance.GetType().GetField(isUsedCheckVariable).SetValue(GameManager.Instance, false);
        }
    }

    public void EnableUpgradeEffect()
    {
        if (GameManager.Instance.GetType().GetField(isUsedCheckVariable) != null)
        {
            GameManager.Instance.GetType().GetField(isUsedCheckVariable).SetValue(GameManager.Instance, true);
        }
    }
}
