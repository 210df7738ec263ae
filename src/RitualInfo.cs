/*
 * A ritual button that shows a localized tooltip and, when clicked, performs one of the ritual
 * types whose ids begin with 60. A click picks a random boost ritual from that type's pool,
 * updates the affiliation and day counters, and records the boost as GameManager's active ritual.
 * It then closes the selection panel and applies the immediate effects of boosts 6105 and 6102.
 * RitualSelectionPanel creates these buttons and assigns ritual before Start fills in the display
 * fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using System.Linq;
using TwoPm.TooltipDemo;

public class RitualInfo : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Must be assigned before Start, because FillRitualInfo reads every display field from it.
    /// </summary>
    public Ritual ritual;

    public int id;
    public string ritualName;
    public Image ritualImage;
    public string description;
    /// <summary>
    /// Holds the boost chosen by the latest click; it is read right after being set.
    /// </summary>
    private Ritual randomBoost;

    /// <summary>
    /// Filled by FillRitualInfo from the fields for the current language.
    /// </summary>
    public string localizedRitualName;
    public string localizedRitualDescription;
    
    private void Start()
    {
        FillRitualInfo();
    }

    public void FillRitualInfo()
    {
        id = ritual.Id;

        ritualName = ritual.Name;

        ritualImage.sprite = ritual.Image;

        description = ritual.Description;
        
        // Reflection looks up fields named Name and Description followed by the current language
        // suffix, so Ritual needs one such pair for every language index in use.
        localizedRitualName = (string)ritual.GetType().GetField("Name" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(ritual);
        localizedRitualDescription = (string)ritual.GetType().GetField("Description" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(ritual);
        
        // Only the description goes through the punctuation replacements, which turn "/z" into a
        // comma and full-width punctuation into ASCII; the name is joined unchanged, with a <br>
        // break between the two.
        GetComponent<ReactToPointer>().TooltipMessage = localizedRitualName + "<br>" + localizedRitualDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Ids are matched by their decimal prefix, so only rituals whose ids start with 60 react,
        // and any other button ignores clicks.
        if (id.ToString().StartsWith("60"))
        {
            // Each of 6001, 6002 and 6003 plays its own sound, draws from the included rituals
            // whose ids start with 61, 62 or 63 respectively, and adjusts its own counters.
            if (id == 6001)
            {
                GameAudioManager.instance.Play("ChaosRitual");
                
                // Random.Range with int bounds excludes the upper bound, so the index stays in
                // range. The filtered pool must hold at least one ritual, because indexing an
                // empty list throws.
                randomBoost = GameManager.Instance.ritualList.rituals.Where(ritual => ritual.IncludedInGame == true && ritual.Id.ToString().StartsWith("61")).ToList()[Random.Range(0, GameManager.Instance.ritualList.rituals.Where(ritual => ritual.IncludedInGame == true && ritual.Id.ToString().StartsWith("61")).ToList().Count)];
                
                GameManager.Instance.numOfChaosRitualsPerformed += 1;
                
                GameManager.Instance.chaosAffiliationLevel += 1;
                // The affiliation level rises by one and stops at 7, so a level of 7 stays 7;
                // RitualSelectionPanel colors that many crystals.
                GameManager.Instance.chaosAffiliationLevel = GameManager.Instance.chaosAffiliationLevel >= 7 ? 7 : GameManager.Instance.chaosAffiliationLevel;
                
                // The performed type's days-without counter resets to 0, and the other two types'
                // counters each go up by one.
                GameManager.Instance.numOfConsecutiveDaysWithoutChaosRitual = 0;
                GameManager.Instance.numOfConsecutiveDaysWithoutBalanceRitual += 1;
                GameManager.Instance.numOfConsecutiveDaysWithoutOrderRitual += 1;
            }
            else if (id == 6002)
            {
                GameAudioManager.instance.Play("BalanceRitual");
                
                randomBoost = GameManager.Instance.ritualList.rituals.Where(ritual => ritual.IncludedInGame == true && ritual.Id.ToString().StartsWith("62")).ToList()[Random.Range(0, GameManager.Instance.ritualList.rituals.Where(ritual => ritual.IncludedInGame == true && ritual.Id.ToString().StartsWith("62")).ToList().Count)];
                
                GameManager.Instance.numOfBalanceRitualsPerformed += 1;
                
                GameManager.Instance.balanceAffiliationLevel += 1;
                GameManager.Instance.balanceAffiliationLevel = GameManager.Instance.balanceAffiliationLevel >= 7 ? 7 : GameManager.Instance.balanceAffiliationLevel;
                
                GameManager.Instance.numOfConsecutiveDaysWithoutChaosRitual += 1;
                GameManager.Instance.numOfConsecutiveDaysWithoutBalanceRitual = 0;
                GameManager.Instance.numOfConsecutiveDaysWithoutOrderRitual += 1;
            }
            else if (id == 6003)
            {
                GameAudioManager.instance.Play("OrderRitual");
                
                randomBoost = GameManager.Instance.ritualList.rituals.Where(ritual => ritual.IncludedInGame == true && ritual.Id.ToString().StartsWith("63")).ToList()[Random.Range(0, GameManager.Instance.ritualList.rituals.Where(ritual => ritual.IncludedInGame == true && ritual.Id.ToString().StartsWith("63")).ToList().Count)];
                
                GameManager.Instance.numOfOrderRitualsPerformed += 1;
                
                GameManager.Instance.orderAffiliationLevel += 1;
                GameManager.Instance.orderAffiliationLevel = GameManager.Instance.orderAffiliationLevel >= 7 ? 7 : GameManager.Instance.orderAffiliationLevel;
                
                GameManager.Instance.numOfConsecutiveDaysWithoutChaosRitual += 1;
                GameManager.Instance.numOfConsecutiveDaysWithoutBalanceRitual += 1;
                GameManager.Instance.numOfConsecutiveDaysWithoutOrderRitual = 0;
            }

            // The boost, not the clicked ritual, becomes the active ritual, and the altar is
            // marked so it knows a ritual was chosen today.
            GameManager.Instance.activeRitualId = randomBoost.Id;
            
            GameObject.Find("Altar").GetComponent<Altar>().didSelectRitualToday = true;
            
            // Closing only starts a 0.25 s fade before the panel is destroyed, so the rest of this
            // method still runs.
            GameObject.Find("RitualSelectionPanel").GetComponent<RitualSelectionPanel>().CloseRitualSelectionPanel();
            
            GameManager.Instance.UpdateActiveRitualInfo();
            
            // Boost 6105 rebuilds the inventory: every ingredient's tier and type are recorded,
            // the objects are destroyed, and new ones of the same type are created at a shifted
            // tier.
            if(GameManager.Instance.activeRitualId == 6105)
            {
                List<int> ingredientsInInventoryTiers = new List<int>();
                List<string> ingredientsInInventoryTypes = new List<string>();

                foreach (GameObject ingredient in GameManager.Instance.ingredientsInInventory)
                {
                    ingredientsInInventoryTiers.Add(ingredient.GetComponent<IngredientInfo>().tier);
                    ingredientsInInventoryTypes.Add(ingredient.GetComponent<IngredientInfo>().type);
                    Destroy(ingredient);
                }

                // Destroyed objects linger until the frame ends, so the list is cleared by hand
                // before the new ingredients are added.
                GameManager.Instance.ingredientsInInventory.Clear();

                for (int i = 0; i < ingredientsInInventoryTiers.Count; i++)
                {
                    // Tier 1 becomes tier 2, tier 2 becomes tier 1 or 3 on a coin flip, and tier 3
                    // becomes tier 2; ingredients of any other tier are not recreated.
                    if (ingredientsInInventoryTiers[i] == 1)
                    {
                        GameObject ingredient = Instantiate(GameManager.Instance.ingredientPrefab, GameManager.Instance.inventoryContent);
                        // The new ingredient is drawn at random from the target tier's ingredients
                        // of the same type, and that selection must not be empty.
                        ingredient.GetComponent<IngredientInfo>().ingredient = GameManager.Instance.ingredients.GetIngredientsByTier(2).Where(ingredient => ingredient.Type == ingredientsInInventoryTypes[i]).ToList()[Random.Range(0, GameManager.Instance.ingredients.GetIngredientsByTier(2).Where(ingredient => ingredient.Type == ingredientsInInventoryTypes[i]).ToList().Count)];
                        GameManager.Instance.ingredientsInInventory.Add(ingredient);
                    }
                    else if (ingredientsInInventoryTiers[i] == 2)
                    {
                        GameObject ingredient = Instantiate(GameManager.Instance.ingredientPrefab, GameManager.Instance.inventoryContent);
                        int ingredientTier = Random.Range(0, 2) == 0 ? 1 : 3;
                        ingredient.GetComponent<IngredientInfo>().ingredient = GameManager.Instance.ingredients.GetIngredientsByTier(ingredientTier).Where(ingredient => ingredient.Type == ingredientsInInventoryTypes[i]).ToList()[Random.Range(0, GameManager.Instance.ingredients.GetIngredientsByTier(ingredientTier).Where(ingredient => ingredient.Type == ingredientsInInventoryTypes[i]).ToList().Count)];
                        GameManager.Instance.ingredientsInInventory.Add(ingredient);
                    }
                    else if (ingredientsInInventoryTiers[i] == 3)
                    {
                        GameObject ingredient = Instantiate(GameManager.Instance.ingredientPrefab, GameManager.Instance.inventoryContent);
                        int ingredientTier = Random.Range(0, 2) == 0 ? 2 : 2;
                        ingredient.GetComponent<IngredientInfo>().ingredient = GameManager.Instance.ingredients.GetIngredientsByTier(ingredientTier).Where(ingredient => ingredient.Type == ingredientsInInventoryTypes[i]).ToList()[Random.Range(0, GameManager.Instance.ingredients.GetIngredientsByTier(ingredientTier).Where(ingredient => ingredient.Type == ingredientsInInventoryTypes[i]).ToList().Count)];
                        GameManager.Instance.ingredientsInInventory.Add(ingredient);
                    }
                }
            }

            // Boost 6102 flips a coin: either a tenth of reputation is moved into gold, or a tenth
            // of gold into reputation.
            if (GameManager.Instance.activeRitualId == 6102)
            {
                int amount;
                
                if(Random.Range(0, 2) == 0)
                {
                    // Integer division rounds down: 57 reputation moves 5 and leaves 52, and
                    // anything under 10 moves nothing.
                    amount = GameManager.Instance.reputationAmount / 10;
                    GameManager.Instance.reputationAmount -= amount;
                    GameManager.Instance.UpdateReputationAmountText();

                    // Each change gets a 100 by 100 indicator at its altar spot that rises to
                    // local y 3 over 0.5 s and then calls FadeAndDestroy.
                    GameObject repChangeIndicatorInstance = Instantiate(GameManager.Instance.repChangeIndicatorInPlacePrefab, GameObject.Find("AltarRepChangeSpot").transform);
                    repChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                    repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "- " + amount.ToString();
                    LeanTween.moveLocalY(repChangeIndicatorInstance, 3f, 0.5f).setOnComplete(() => {
                        repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                    });
                    
                    GameManager.Instance.goldAmount += amount;
                    GameManager.Instance.UpdateGoldAmountText();

                    GameObject goldChangeIndicatorInstance = Instantiate(GameManager.Instance.goldChangeIndicatorInPlacePrefab, GameObject.Find("AltarGoldChangeSpot").transform);
                    goldChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                    goldChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "+ " + amount.ToString();
                    // The gaining side's text is tinted light green, while the losing side keeps
                    // the prefab's color.
                    goldChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color32(0x9E, 0xFF, 0xB0, 0xFF);
                    LeanTween.moveLocalY(goldChangeIndicatorInstance, 3f, 0.5f).setOnComplete(() => {
                        goldChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                    });
                }
                else
                {
                    // The same rounding applies to gold: 125 gold moves 12 and leaves 113.
                    amount = GameManager.Instance.goldAmount / 10;
                    GameManager.Instance.goldAmount -= amount;
                    GameManager.Instance.UpdateGoldAmountText();

                    GameObject goldChangeIndicatorInstance = Instantiate(GameManager.Instance.goldChangeIndicatorInPlacePrefab, GameObject.Find("AltarGoldChangeSpot").transform);
                    goldChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                    goldChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "- " + amount.ToString();
                    LeanTween.moveLocalY(goldChangeIndicatorInstance, 3f, 0.5f).setOnComplete(() => {
                        goldChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                    });
                    
                    GameManager.Instance.reputationAmount += amount;
                    GameManager.Instance.UpdateReputationAmountText();

                    GameObject repChangeIndicatorInstance = Instantiate(GameManager.Instance.repChangeIndicatorInPlacePrefab, GameObject.Find("AltarRepChangeSpot").transform);
                    repChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                    repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "+ " + amount.ToString();
                    repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color32(0x9E, 0xFF, 0xB0, 0xFF);
                    LeanTween.moveLocalY(repChangeIndicatorInstance, 3f, 0.5f).setOnComplete(() => {
                        repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                    });
                }
            }
        }
    }
}
