/*
 * Fills the chest's order panel on Start with copies of the game manager's currently asked orders,
 * tracking each created object in currentOrdersInChest. A source whose RecipeInfo id is 0 is shown
 * as a dangerous experiment prefab instead of a copied order. FadeInCurrentOrder adds a single
 * entry the same way with a fade, and FadeOutCurrentOrder fades out and destroys a given object.
 * CloseOrderSelectionPanel plays the chest's closing animation and sound, then fades out and
 * destroys this panel's parent, so the parent must carry a CanvasGroup.
 */
using System.Collections.Generic;
using UnityEngine;

public class OrderSelectionPanel : MonoBehaviour
{
    /// <summary>
    /// Holds every object this panel has created, both order copies and dangerous experiment
    /// entries, in the order they were created.
    /// </summary>
    public List<GameObject> currentOrdersInChest = new List<GameObject>();
    // Start is called before the first frame update
    void Start()
    {
        ListOrders();
    }

    public void ListOrders()
    {
        foreach (var order in GameManager.Instance.currentlyAskedOrders)
        {
            // An id of 0 marks the dangerous experiment slot. Any other id produces a copy of the
            // order's recipe, rating, days left, gold, customer, unique id, customer item and
            // coven flag.
            if (order.GetComponent<RecipeInfo>().id != 0)
            {
                GameObject newOrder = Instantiate(GameManager.Instance.recipePrefab, transform);
                newOrder.GetComponent<RecipeInfo>().recipe = order.GetComponent<RecipeInfo>().recipe;
                newOrder.GetComponent<RecipeInfo>().starRating = order.GetComponent<RecipeInfo>().starRating;
                newOrder.GetComponent<RecipeInfo>().daysLeft = order.GetComponent<RecipeInfo>().daysLeft;
                newOrder.GetComponent<RecipeInfo>().goldOffered = order.GetComponent<RecipeInfo>().goldOffered;
                newOrder.GetComponent<RecipeInfo>().orderedBy = order.GetComponent<RecipeInfo>().orderedBy;
                newOrder.GetComponent<RecipeInfo>().uniqueOrderId = order.GetComponent<RecipeInfo>().uniqueOrderId; // Assigns the recipes unique id
                newOrder.GetComponent<RecipeInfo>().customerItemId = order.GetComponent<RecipeInfo>().customerItemId;
                newOrder.GetComponent<RecipeInfo>().isCovenOrder = order.GetComponent<RecipeInfo>().isCovenOrder;
                currentOrdersInChest.Add(newOrder);
            }
            else
            {
                // The dangerous experiment entry copies no data from its source order.
                GameObject dangerousExperiment = Instantiate(GameManager.Instance.dangerousExperimentPrefab, transform);
                currentOrdersInChest.Add(dangerousExperiment);
            }
        }
    }

    public void CloseOrderSelectionPanel()
    {
        // Plays the close animation
        GameObject chest = GameObject.Find("Chest");
        // The chest is found by name; "open-to-close" plays first, then the looping "close"
        // animation follows on the same track.
        chest.transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "open-to-close", true);
        chest.transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.AddAnimation(0, "close", true, 0f);
        GameObject audio = GameObject.Find("Audio");
        audio.transform.Find("CloseChest").GetComponent<AudioSource>().Play();

        // Destroying the parent once the 0.25-second fade ends also removes this panel and every
        // order entry under it.
        LeanTween.alphaCanvas(transform.parent.gameObject.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
        {
            Destroy(transform.parent.gameObject);
        });
    }

    public void FadeInCurrentOrder(GameObject order)
    {
        if (order.GetComponent<RecipeInfo>().id != 0)
        {
            GameObject newOrder = Instantiate(GameManager.Instance.recipePrefab, transform);
            newOrder.GetComponent<RecipeInfo>().recipe = order.GetComponent<RecipeInfo>().recipe;
            newOrder.GetComponent<RecipeInfo>().starRating = order.GetComponent<RecipeInfo>().starRating;
            newOrder.GetComponent<RecipeInfo>().daysLeft = order.GetComponent<RecipeInfo>().daysLeft;
            newOrder.GetComponent<RecipeInfo>().goldOffered = order.GetComponent<RecipeInfo>().goldOffered;
            newOrder.GetComponent<RecipeInfo>().orderedBy = order.GetComponent<RecipeInfo>().orderedBy;
            newOrder.GetComponent<RecipeInfo>().uniqueOrderId = order.GetComponent<RecipeInfo>().uniqueOrderId; // Assigns the recipes unique id
            newOrder.GetComponent<RecipeInfo>().customerItemId = order.GetComponent<RecipeInfo>().customerItemId;
            newOrder.GetComponent<RecipeInfo>().isCovenOrder = order.GetComponent<RecipeInfo>().isCovenOrder;
            // The alpha starts at 0 so the new entry fades in over 0.25 seconds, matching the
            // panel's own fade.
            newOrder.GetComponent<CanvasGroup>().alpha = 0;
            currentOrdersInChest.Add(newOrder);
            LeanTween.alphaCanvas(newOrder.GetComponent<CanvasGroup>(), 1f, 0.25f);
        }
        else
        {
            GameObject dangerousExperiment = Instantiate(GameManager.Instance.dangerousExperimentPrefab, transform);
            dangerousExperiment.GetComponent<CanvasGroup>().alpha = 0;
            currentOrdersInChest.Add(dangerousExperiment);
            LeanTween.alphaCanvas(dangerousExperiment.GetComponent<CanvasGroup>(), 1f, 0.25f);
        }
    }

    public void FadeOutCurrentOrder(GameObject order)
    {
        // A null order is ignored; otherwise the object is destroyed only after its 0.25-second
        // fade ends.
        if (order != null)
        {
            LeanTween.alphaCanvas(order.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
            {
                Destroy(order);
            });
        }
    }
}
