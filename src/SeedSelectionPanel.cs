/*
 * Fills its own transform with one ingredient prefab for each plant seed the player may plant.
 * When it is closed, the panel fades out and destroys its parent. In the demo the choice is
 * limited to demo-flagged plants; otherwise pitchfork upgrades raise the highest tier offered from
 * 1 to 2 or 3. Closing also resets the selected farming patch's tint to white.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SeedSelectionPanel : MonoBehaviour
{
    void Start()
    {
        ListSeeds();
    }

    public void ListSeeds()
    {
        List<Ingredient> ingredients = new List<Ingredient>();

        // The demo check outranks both upgrade flags. Demo plants are sorted by tier whatever
        // tiers they have, while the tier-1-only list keeps the order that GetIngredientsByType
        // returns.
        if (DemoManager.instance.IsDemo())
            ingredients = GameManager.Instance.ingredients.GetIngredientsByType("Plant").Where(ingredient => ingredient.IncludedInDemo).ToList().OrderBy(ingredient => ingredient.Tier).ToList();
        else
        {
            // The silver pitchfork is checked first, so if both upgrade flags are set tiers 1
            // to 3 are offered.
            if (GameManager.Instance.isSilverPitchforkUpgradeUsed)
                ingredients = GameManager.Instance.ingredients.GetIngredientsByType("Plant").Where(ingredient => ingredient.Tier == 1 || ingredient.Tier == 2 || ingredient.Tier == 3).ToList().OrderBy(ingredient => ingredient.Tier).ToList();
            else if (GameManager.Instance.isPitchforkUpgradeUsed)
                ingredients = GameManager.Instance.ingredients.GetIngredientsByType("Plant").Where(ingredient => ingredient.Tier == 1 || ingredient.Tier == 2).ToList().OrderBy(ingredient => ingredient.Tier).ToList();
            else
                ingredients = GameManager.Instance.ingredients.GetIngredientsByType("Plant").Where(ingredient => ingredient.Tier == 1).ToList();
        }

        foreach (Ingredient ingredient in ingredients)
        {
            GameObject seedObject = Instantiate(GameManager.Instance.ingredientPrefab, transform);
            // Awake on the new object runs inside Instantiate, before this assignment, so the
            // ingredient is available to IngredientInfo only from Start onward.
            seedObject.GetComponent<IngredientInfo>().ingredient = ingredient;
        }
    }

    public void CloseSeedSelectionPanel()
    {
        GameObject.Find("FarmingPatches").GetComponent<FarmingManager>().selectedFarmingPatch.GetComponent<Image>().color = Color.white;
        // The parent's CanvasGroup fades over 0.25 seconds. The destroy and the click detector's
        // deactivation wait until the fade completes.
        LeanTween.alphaCanvas(transform.parent.gameObject.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
        {
            Destroy(transform.parent.gameObject);

            // GameObject.Find returns only active objects, so this deactivates the click detector
            // only while it is still active.
            if (GameObject.Find("ClickDetectorPanel") != null)
            {
                GameObject.Find("ClickDetectorPanel").SetActive(false);
            }
        });
    }
}
