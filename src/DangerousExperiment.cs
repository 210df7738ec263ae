/*
 * Turns a brewed dangerous experiment that sits in a result slot into a ready, unidentified order,
 * once per brew. A click spawns the order prefab under the shared orders list and fades it in. It
 * also counts the brew toward an achievement at five, clears the ingredient buffer and closes the
 * recipe progress panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DangerousExperiment : MonoBehaviour, IPointerClickHandler
{
    public bool isCollected;

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks on a parent whose name doesn't start with ResultSlot are ignored, and isCollected
        // makes any later click do nothing, so one brew yields exactly one order.
        if(transform.parent.name.StartsWith("ResultSlot") && !isCollected)
        {
            isCollected = true;

            GameObject newInProgressOrderPrefab = Instantiate(GameManager.Instance.dangerousExperimentPrefab, GameManager.Instance.ordersContent);
            newInProgressOrderPrefab.transform.SetParent(GameManager.Instance.ordersContent);
            newInProgressOrderPrefab.GetComponent<CanvasGroup>().alpha = 0f;
            newInProgressOrderPrefab.GetComponent<RecipeInfo>().isReady = true;
            newInProgressOrderPrefab.GetComponent<RecipeInfo>().isIdentified = false;
            GameManager.Instance.numOfDangerousExperimentsBrewed += 1;
            if(GameManager.Instance.numOfDangerousExperimentsBrewed >= 5)
            {
                SteamAchievementManager.Instance.Achieve("Achievement27");
            }
            GameManager.Instance.activeOrders.Add(newInProgressOrderPrefab);
            LeanTween.alphaCanvas(newInProgressOrderPrefab.GetComponent<CanvasGroup>(), 1f, 0.5f).setEaseInCubic();

            GameManager.Instance.ingredientsBuffer.Clear();
            GameObject.Find("RecipeProgressPanel(Clone)").transform.Find("RecipeProgressPanel").GetComponent<RecipeProgressPanel>().CloseRecipeProgressPanel();
        }
    }
}
