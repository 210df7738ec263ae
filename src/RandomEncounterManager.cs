/*
 * Schedules one wandering fairy at a random moment after the component is enabled. With a catcher
 * upgrade active, the fairy also brings a random ingredient of that upgrade's tier, which pops in
 * near the inventory button, is added to the inventory, then shrinks away.
 */
using UnityEngine;
using System.Linq; // Make sure to include this for using Linq


public class RandomEncounterManager : MonoBehaviour
{

    [SerializeField] private GameObject wanderingFairyPrefab;

    void OnEnable()
    {
        // Integer Random.Range excludes the maximum, so the delay is 15 to 105 seconds; it fires
        // once per enable.
        Invoke("InstantiateRandomEncounter", Random.Range(15, 106));
    }

    private void InstantiateRandomEncounter()
    {
        SpawnWanderingFairy();
    }

    private void SpawnWanderingFairy()
    {
        Instantiate(wanderingFairyPrefab, GameManager.Instance.fairySpawnPoint);
        // Checked in order, so if several catcher flags are set the lowest tier wins.
        if (GameManager.Instance.isDustCatcherUpgradeUsed)
        {
            GenerateRandomIngredient(1);
        }
        else if (GameManager.Instance.isDreamCatcherUpgradeUsed)
        {
            GenerateRandomIngredient(2);
        }
        else if (GameManager.Instance.isNightmareCatcherUpgradeUsed)
        {
            GenerateRandomIngredient(3);
        }
    }


    private void GenerateRandomIngredient(int tier)
    {
        // Demo builds draw only from ingredients marked IncludedInDemo; the filtered list is built
        // twice, once for the index bound and once to index, and needs at least one entry.
        Ingredient randomIngredient = DemoManager.instance.IsDemo()
            ? GameManager.Instance.ingredients.GetIngredientsByTier(tier)
                      .Where(ingredient => ingredient.IncludedInDemo)
                      .ToList()[Random.Range(0, GameManager.Instance.ingredients.GetIngredientsByTier(tier)
                                                          .Where(ingredient => ingredient.IncludedInDemo)
                                                          .ToList().Count)]
            : GameManager.Instance.ingredients.GetIngredientsByTier(tier)
                      .ToList()[Random.Range(0, GameManager.Instance.ingredients.GetIngredientsByTier(tier).ToList().Count)];


        // Creating it under InventoryButton positions it relative to the button; reparenting to
        // Shop keeps that world position while drawing it above other shop children.
        GameObject instantiatedRandomIngredient = Instantiate(GameManager.Instance.ingredientPrefab, GameObject.Find("InventoryButton").transform);
        instantiatedRandomIngredient.GetComponent<RectTransform>().sizeDelta = new Vector2(75f, 75f);
        instantiatedRandomIngredient.transform.SetParent(GameObject.Find("Shop").transform);
        instantiatedRandomIngredient.transform.SetAsLastSibling();
        instantiatedRandomIngredient.GetComponent<CanvasGroup>().alpha = 0f;
        instantiatedRandomIngredient.transform.localScale = Vector3.zero;
        instantiatedRandomIngredient.GetComponent<IngredientInfo>().ingredient = randomIngredient;
        LeanTween.scale(instantiatedRandomIngredient, Vector3.one, 0.5f);
        // The ingredient is added to the inventory only after the 0.5 s fade-in ends; the 1 s
        // shrink and fade then end in Destroy.
        LeanTween.alphaCanvas(instantiatedRandomIngredient.GetComponent<CanvasGroup>(), 1f, 0.5f).setOnComplete(() =>
        {
            instantiatedRandomIngredient.GetComponent<IngredientInfo>().AddIngredientToInventory();
            LeanTween.scale(instantiatedRandomIngredient, Vector3.zero, 1f).setEase(LeanTweenType.easeInBack);
            LeanTween.alphaCanvas(instantiatedRandomIngredient.GetComponent<CanvasGroup>(), 0f, 1f).setEase(LeanTweenType.easeInBack).setOnComplete(() => {
                Destroy(instantiatedRandomIngredient);
            });
        });
    }


}
