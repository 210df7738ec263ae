/*
 * Handles clicks on a sanctuary tree that pays out once per in-game day when an upgrade is active.
 * OnPointerClick first fades out any AlertTree object. Then, outside build mode and if the tree
 * was not already used on GameManager's current day, it runs the blooming-tree and wishing-tree
 * rewards, and both can run on the same click. The blooming path starts the GrantT3Plant coroutine
 * and records the day. The wishing path opens a plant selection panel and hands it to
 * clickDetectorPanel. OnDisable tells the parent SanctuaryUpgradePlacer to disable the upgrade
 * effect.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PaintIn3D;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;

public class Tree : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Guards against granting twice while the tree stays enabled. OnEnable resets it, while
    /// treeLastInteractedDay guards across re-enables.
    /// </summary>
    public bool didGrantRewards; 
    public GameObject clickDetectorPanel;
    
    private void OnEnable()
    {
        didGrantRewards = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        GameObject alertTree = GameObject.Find("AlertTree");
        if (alertTree != null)
        {
            // The alert is deactivated only after its 0.25 s fade to zero completes.
            LeanTween.alphaCanvas(alertTree.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete((() =>
            {
                alertTree.SetActive(false);
            }));
        }
        
        // All three conditions must hold. For example, when treeLastInteractedDay already equals
        // day, a click only fades the alert.
        if (didGrantRewards == false && GameManager.Instance.isBuildModeOn == false && GameManager.Instance.treeLastInteractedDay != GameManager.Instance.day)
        {
            if (GameManager.Instance.isBloomingTreeUpgradeUsed)
            {
                StartCoroutine(GrantT3Plant());
                didGrantRewards = true;
                GameManager.Instance.treeLastInteractedDay = GameManager.Instance.day;
            }

            if (GameManager.Instance.isWishingTreeUpgradeUsed)
            {
                // Only one wishing panel exists at a time, so a click while it is open does
                // nothing. This path sets neither didGrantRewards nor treeLastInteractedDay.
                if(GameObject.Find("WishingTreeSelectionPanel(Clone)") == null)
                {
                    // The panel starts transparent under Sanctuary and fades in over 0.25 s.
                    GameObject wishingTreePanel = Instantiate(GameManager.Instance.wishingTreePanelPrefab, GameObject.Find("Sanctuary").transform);
                    wishingTreePanel.GetComponent<CanvasGroup>().alpha = 0f;
                    LeanTween.alphaCanvas(wishingTreePanel.GetComponent<CanvasGroup>(), 1f, 0.25f);
                    // Adds one ingredient entry per plant, each placed under the panel's first
                    // child.
                    List<Ingredient> plants = GameManager.Instance.ingredients.GetIngredientsByType("Plant");
                    foreach (Ingredient plant in plants)
                    {
                        GameObject instantiatedIngredient = Instantiate(GameManager.Instance.ingredientPrefab, wishingTreePanel.transform.GetChild(0));
                        instantiatedIngredient.GetComponent<IngredientInfo>().ingredient = plant;
                    }
                
                    // Activates clickDetectorPanel and sets the new panel as its currentPanel.
                    clickDetectorPanel.SetActive(true);
                    clickDetectorPanel.GetComponent<ClickDetectorPanel>().currentPanel = wishingTreePanel;
                }
            }
        }
    }

    void GrantRandomIngredient()
    {
        // Uniform pick over the whole ingredient list. The list must be non-empty, or the index
        // range is empty.
        Ingredient randomIngredient = GameManager.Instance.ingredients.ingredients[Random.Range(0, GameManager.Instance.ingredients.ingredients.Count)];
        GameObject instantiatedRandomIngredient = Instantiate(GameManager.Instance.ingredientPrefab, transform);
        instantiatedRandomIngredient.GetComponent<CanvasGroup>().alpha = 0f;
        instantiatedRandomIngredient.GetComponent<IngredientInfo>().ingredient = randomIngredient;
        LeanTween.alphaCanvas(instantiatedRandomIngredient.GetComponent<CanvasGroup>(), 1f, 0.5f);
        // Rises 2 world units above the tree while fading in over 0.5 s.
        LeanTween.moveY(instantiatedRandomIngredient, transform.position.y + 2f, 0.5f);
    }

    public IEnumerator GrantT3Plant()
    {
        List<Ingredient> t3PlantListOrdered = GameManager.Instance.ingredients.GetIngredientsByType("Plant").Where(plant => plant.Tier == 3).ToList();
        foreach (Ingredient plant in t3PlantListOrdered)
        {
            // Created under the tree so it starts at the tree's position, then moved to Sanctuary
            // as the last sibling. There it draws above the other children while keeping its world
            // position.
            GameObject instantiatedRandomPlant = Instantiate(GameManager.Instance.ingredientPrefab, transform);
            instantiatedRandomPlant.GetComponent<CanvasGroup>().alpha = 0f;
            instantiatedRandomPlant.GetComponent<IngredientInfo>().ingredient = plant;
            instantiatedRandomPlant.transform.SetParent(GameObject.Find("Sanctuary").transform);
            instantiatedRandomPlant.transform.SetAsLastSibling();
            LeanTween.alphaCanvas(instantiatedRandomPlant.GetComponent<CanvasGroup>(), 1f, 0.5f);
            // When the 0.5 s rise ends, the plant starts its floating animation.
            LeanTween.moveY(instantiatedRandomPlant, transform.position.y + 2f, 0.5f).setOnComplete((() =>
            {
                instantiatedRandomPlant.GetComponent<IngredientInfo>().PlayFloatingAnimation();
            }));
            // Staggers spawns by 0.25 s. For example, four tier-3 plants finish appearing about
            // 0.75 s after the first.
            yield return new WaitForSeconds(0.25f);
        }
    }
    
    public void GrantRandomMineral()
    {
        // Queries the mineral list twice, once for the index range and once for the pick. The list
        // must be non-empty.
        Ingredient randomIngredient = GameManager.Instance.ingredients.GetIngredientsByType("Mineral")[Random.Range(0, GameManager.Instance.ingredients.GetIngredientsByType("Mineral").Count)];
        GameObject instantiatedRandomIngredient = Instantiate(GameManager.Instance.ingredientPrefab, transform);
        instantiatedRandomIngredient.GetComponent<CanvasGroup>().alpha = 0f;
        instantiatedRandomIngredient.GetComponent<IngredientInfo>().ingredient = randomIngredient;
        LeanTween.alphaCanvas(instantiatedRandomIngredient.GetComponent<CanvasGroup>(), 1f, 0.5f);
        LeanTween.moveY(instantiatedRandomIngredient, transform.position.y + 2f, 0.5f);
    }
    
    private void OnDisable()
    {
        // Requires the parent to carry a SanctuaryUpgradePlacer.
        transform.parent.GetComponent<SanctuaryUpgradePlacer>().DisableUpgradeEffect();
    }
}
