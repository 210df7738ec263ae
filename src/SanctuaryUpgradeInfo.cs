/*
 * Binds one SanctuaryUpgrade data asset to a clickable UI item and applies the upgrade's effect
 * through a GameManager flag. FillUpgradeInfo, run from Start, copies the asset's fields, sets the
 * sprite and a localized tooltip, then builds the flag name and sets that GameManager field to
 * true by reflection. OnEnable sets the flag again and OnDestroy clears it. Clicks handle three
 * special upgrades, each at most once per in-game day and only outside build mode: 5128 grants a
 * random plant and 2 gold, 5129 turns one ingredient 2017 into a 2029, and 5130 turns one 2029
 * into five 2031.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using TMPro;
using Steamworks;
using System.Reflection;
using UnityEngine.EventSystems;
using static UnityEngine.EventSystems.EventTrigger;
using Spine.Unity;

public class SanctuaryUpgradeInfo : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Source data; the fields below are copied or derived from it in FillUpgradeInfo.
    /// </summary>
    public SanctuaryUpgrade sanctuaryUpgrade;
    public int id;
    public string category;
    public int cost;
    public string upgradeName;
    public Image upgradeImage;
    public string description;
    /// <summary>
    /// Name of a public GameManager field that is toggled by reflection; a name that matches no
    /// field is ignored by every setter here.
    /// </summary>
    public string isUsedCheckVariable;
    public string localizedSanctuaryUpgradeName;
    public string localizedSanctuaryUpgradeDescription;

    void OnEnable()
    {
        // Before Start has run, this uses whatever name was serialized; GetField returns null for
        // a name that matches no public field, and the set is then skipped.
        if (GameManager.Instance.GetType().GetField(isUsedCheckVariable) != null)
        {
            GameManager.Instance.GetType().GetField(isUsedCheckVariable).SetValue(GameManager.Instance, true);
        }
    }

    void Start()
    {
        FillUpgradeInfo();
    }

    public void FillUpgradeInfo()
    {
        // Id, category, cost and name are copied even when Id is 0.
        id = sanctuaryUpgrade.Id;
        category = sanctuaryUpgrade.Category;
        cost = sanctuaryUpgrade.Cost;
        upgradeName = sanctuaryUpgrade.Name;

        // Id 0 skips the sprite, description and tooltip but still reaches
        // AssignIsUsedCheckVariable below.
        if (sanctuaryUpgrade.Id != 0)
        {
            upgradeImage.sprite = sanctuaryUpgrade.Image;
            // SetNativeSize resizes the Image to the sprite's pixel dimensions.
            upgradeImage.SetNativeSize();

            description = sanctuaryUpgrade.Description;

            // Reads a per-language field by reflection, named Name plus the current language's
            // suffix; the asset type must declare one such string field per suffix, because a
            // missing field makes GetField return null and GetValue throw.
            localizedSanctuaryUpgradeName = (string)sanctuaryUpgrade.GetType().GetField("Name" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(sanctuaryUpgrade);
            localizedSanctuaryUpgradeDescription = (string)sanctuaryUpgrade.GetType().GetField("Description" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(sanctuaryUpgrade);
            // The tooltip is the name in white, a line break, then the description; in both, /z
            // becomes a comma and the full-width colon, exclamation mark, question mark,
            // parentheses and semicolon become their ASCII forms.
            GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = "<color=white>" + localizedSanctuaryUpgradeName.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "</color><br>" + localizedSanctuaryUpgradeDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        }

        AssignIsUsedCheckVariable();
    }

    public void AssignIsUsedCheckVariable()
    {
        // Spaces are stripped from the base name, so an upgrade named Moon Well gives
        // isMoonWellUpgradeUsed; the localized names play no part.
        isUsedCheckVariable = "is" + sanctuaryUpgrade.Name.Replace(" ", "") + "UpgradeUsed";

        // Setting the name switches the flag on straight away.
        EnableUpgradeEffect();
    }

    void OnDestroy()
    {
        // Clearing the flag here ties the effect to this object's lifetime.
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

    // On click for the special sanctuary features
    public void OnPointerClick(PointerEventData eventData)
    {
        // Pumpkin branch: needs id 5128, build mode off and no use yet today; the day is stamped
        // first, so a second click on the same day fails this test.
        if (id == 5128 && !GameManager.Instance.isBuildModeOn && GameManager.Instance.pumpkingLastInteractedDay != GameManager.Instance.day)
        {
            GameManager.Instance.pumpkingLastInteractedDay = GameManager.Instance.day;

            // Plays the AudioSource on the child named Pumpking under the object named Audio.
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Pumpking").GetComponent<AudioSource>());

            // GameObject.Find only returns active objects, so the alert is found only while it is
            // shown; it fades over 0.25 s and is then deactivated.
            GameObject alertPumpking = GameObject.Find("AlertPumpking");
            if (alertPumpking != null)
            {
                LeanTween.alphaCanvas(alertPumpking.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
                {
                    alertPumpking.SetActive(false);
                });
            }

            GrantRandomPlant();

            // Adds 2 gold and refreshes the display, then shows a light-green +2 label that rises
            // to local y 3 over 0.5 s and fades out.
            GameManager.Instance.goldAmount += 2;
            GameManager.Instance.UpdateGoldAmountText();
            GameObject repChangeIndicatorInstance = Instantiate(GameManager.Instance.goldChangeIndicatorInPlacePrefab, transform);
            repChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
            repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "+ 2";
            repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color32((byte)158, (byte)255, (byte)176, (byte)255);

            LeanTween.moveLocalY(repChangeIndicatorInstance, 3f, 0.5f).setOnComplete(() =>
            {
                repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            });


            return;
        }

        // Unlike the pumpkin, the day is stamped only after the inventory check, so a click
        // without ingredient 2017 costs nothing and can be retried the same day.
        if (id == 5129 && !GameManager.Instance.isBuildModeOn && GameManager.Instance.sleepingBatLastInteractedDay != GameManager.Instance.day)
        {
            if (GameManager.Instance.ingredientsInInventory.Any(ingredient => ingredient.GetComponent<IngredientInfo>().id == 2017))
            {
                GameManager.Instance.sleepingBatLastInteractedDay = GameManager.Instance.day;
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("SleepingBat").GetComponent<AudioSource>());


                GameObject alertSleepingBat = GameObject.Find("AlertSleepingBat");
                if (alertSleepingBat != null)
                {
                    LeanTween.alphaCanvas(alertSleepingBat.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
                    {
                        alertSleepingBat.SetActive(false);
                    });
                }











                // Takes one from the first inventory entry with id 2017; the Any check above
                // guarantees such an entry exists.
                IngredientInfo batIngredient = GameManager.Instance.ingredientsInInventory.Where(ingredient => ingredient.GetComponent<IngredientInfo>().id == 2017).FirstOrDefault().GetComponent<IngredientInfo>();
                batIngredient.ingredientAmount = batIngredient.ingredientAmount - 1;
                batIngredient.UpdateIngredientAmountText();


                // Spawns ingredient 2029 with the same sequence GrantRandomPlant uses for a plant.
                Ingredient instantiateddiamondingredient = GameManager.Instance.ingredients.GetIngredientById(2029);
                GameObject instantiateddiamond = Instantiate(GameManager.Instance.ingredientPrefab, transform);
                instantiateddiamond.GetComponent<CanvasGroup>().alpha = 0f;
                instantiateddiamond.GetComponent<IngredientInfo>().ingredient = instantiateddiamondingredient;
                instantiateddiamond.transform.SetParent(GameObject.Find("Sanctuary").transform);
                instantiateddiamond.transform.SetAsLastSibling();

                LeanTween.alphaCanvas(instantiateddiamond.GetComponent<CanvasGroup>(), 1f, 0.5f);

                LeanTween.moveY(instantiateddiamond, transform.position.y + 2, 0.5f).setOnComplete(() =>
                {
                    instantiateddiamond.GetComponent<IngredientInfo>().PlayFloatingAnimation();
                });
                return;
            }
        }

        // Same pattern as the bat, consuming 2029 instead of 2017; the bat produces 2029, so the
        // two form a chain across days.
        if (id == 5130 && !GameManager.Instance.isBuildModeOn && GameManager.Instance.coffinLastInteractedDay != GameManager.Instance.day)
        {
            if (GameManager.Instance.ingredientsInInventory.Any(ingredient => ingredient.GetComponent<IngredientInfo>().id == 2029))
            {
                GameManager.Instance.coffinLastInteractedDay = GameManager.Instance.day;
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Coffin").GetComponent<AudioSource>());

                GameObject alertCoffin = GameObject.Find("AlertCoffin");
                if (alertCoffin != null)
                {
                    LeanTween.alphaCanvas(alertCoffin.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
                    {
                        alertCoffin.SetActive(false);
                    });
                }

                IngredientInfo diamondIngredient = GameManager.Instance.ingredientsInInventory.Where(ingredient => ingredient.GetComponent<IngredientInfo>().id == 2029).FirstOrDefault().GetComponent<IngredientInfo>();
                diamondIngredient.ingredientAmount = diamondIngredient.ingredientAmount - 1;
                diamondIngredient.UpdateIngredientAmountText();

                // Five nails in total, one now and four more at 0.25 s steps up to 1 s, so their
                // rise animations are staggered.
                GrantWitchNail();
                LeanTween.delayedCall(0.25f, () => { GrantWitchNail(); });
                LeanTween.delayedCall(0.5f, () => { GrantWitchNail(); });
                LeanTween.delayedCall(0.75f, () => { GrantWitchNail(); });
                LeanTween.delayedCall(1f, () => { GrantWitchNail(); });
                return;
            }
        }
    }

    public void GrantRandomPlant()
    {
        // Picks uniformly among ingredients of type Plant; Random.Range excludes the max, so with
        // 6 plants the index runs 0 to 5, and an empty list would throw.
        Ingredient instantiatedRandomPlantIngredient = GameManager.Instance.ingredients.GetIngredientsByType("Plant")[Random.Range(0, GameManager.Instance.ingredients.GetIngredientsByType("Plant").Count)];
        // Created under this item, then moved under the object named Sanctuary with its world
        // position kept and made the last sibling so it draws above the others; it fades in over
        // 0.5 s while rising to 2 units above this item, then starts floating.
        GameObject instantiatedRandomPlant = Instantiate(GameManager.Instance.ingredientPrefab, transform);
        instantiatedRandomPlant.GetComponent<CanvasGroup>().alpha = 0f;
        instantiatedRandomPlant.GetComponent<IngredientInfo>().ingredient = instantiatedRandomPlantIngredient;
        instantiatedRandomPlant.transform.SetParent(GameObject.Find("Sanctuary").transform);
        instantiatedRandomPlant.transform.SetAsLastSibling();

        LeanTween.alphaCanvas(instantiatedRandomPlant.GetComponent<CanvasGroup>(), 1f, 0.5f);

        LeanTween.moveY(instantiatedRandomPlant, transform.position.y + 2, 0.5f).setOnComplete(() =>
        {
            instantiatedRandomPlant.GetComponent<IngredientInfo>().PlayFloatingAnimation();
        });
    }

    public void GrantWitchNail()
    {
        // Same spawn sequence for ingredient 2031, called by the coffin branch.
        Ingredient instantiatedwitchsNailingredient = GameManager.Instance.ingredients.GetIngredientById(2031);
        GameObject instantiatedwitchsNail = Instantiate(GameManager.Instance.ingredientPrefab, transform);
        instantiatedwitchsNail.GetComponent<CanvasGroup>().alpha = 0f;
        instantiatedwitchsNail.GetComponent<IngredientInfo>().ingredient = instantiatedwitchsNailingredient;
        instantiatedwitchsNail.transform.SetParent(GameObject.Find("Sanctuary").transform);
        instantiatedwitchsNail.transform.SetAsLastSibling();

        LeanTween.alphaCanvas(instantiatedwitchsNail.GetComponent<CanvasGroup>(), 1f, 0.5f);

        LeanTween.moveY(instantiatedwitchsNail, transform.position.y + 2, 0.5f).setOnComplete(() =>
        {
            instantiatedwitchsNail.GetComponent<IngredientInfo>().PlayFloatingAnimation();
        });
    }
}
