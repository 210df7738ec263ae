/*
 * A fairy drifts across the screen and, when clicked, grants a random tier-2 ingredient. Start
 * sets a vertical bob and a horizontal move to GameManager's fairyEndPoint, and destroys the fairy
 * on arrival. A click counts only while the fairy is unshielded and its local x is below 1450.
 * GrantRandomIngredient raises isShielded at once, spawns the reward and lifts the shield after
 * three real-time seconds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class WanderingFairy : MonoBehaviour, IPointerClickHandler
{
    public bool isShielded;

    // Start is called before the first frame update
    void Start()
    {
        LeanTween.moveY(gameObject, transform.position.y - 1, 1).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
        // Random.Range with int arguments excludes the maximum, so the crossing takes 8, 9 or 10
        // seconds.
        LeanTween.moveX(gameObject, GameManager.Instance.fairyEndPoint.transform.position.x, Random.Range(8, 11)).setOnComplete(() => { Destroy(gameObject); });
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!isShielded && transform.localPosition.x < 1450)
        {
            GameObject.Find("Audio").transform.Find("Fairy").GetComponent<AudioSource>().Play();

            transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "clicked", false);
            transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.AddAnimation(0, "idle-with-shield", true, 0);

            StartCoroutine(GrantRandomIngredient());
        }
    }

    IEnumerator GrantRandomIngredient()
    {
        isShielded = true;

        // In a demo, only tier-2 ingredients with IncludedInDemo are candidates. Because the int
        // upper bound is exclusive, every index can be picked, and the list must not be empty.
        var ingredient = DemoManager.instance.IsDemo() ? GameManager.Instance.ingredients.GetIngredientsByTier(2).Where(ingredient => ingredient.IncludedInDemo).ToList()[Random.Range(0, GameManager.Instance.ingredients.GetIngredientsByTier(2).Where(ingredient => ingredient.IncludedInDemo).ToList().Count)] : GameManager.Instance.ingredients.GetIngredientsByTier(2).ToList()[Random.Range(0, GameManager.Instance.ingredients.GetIngredientsByTier(2).ToList().Count)];

        GameObject instantiatedRandomIngredient = Instantiate(GameManager.Instance.ingredientPrefab, transform);

        instantiatedRandomIngredient.GetComponent<RectTransform>().sizeDelta = new Vector2(75, 75);
        // Spawned at the fairy, then moved under Shop while keeping its world position. Destroying
        // the fairy at the end point therefore does not take the reward with it.
        instantiatedRandomIngredient.transform.SetParent(GameObject.Find("Shop").transform);
        instantiatedRandomIngredient.transform.SetAsLastSibling();

        instantiatedRandomIngredient.GetComponent<CanvasGroup>().alpha = 0;
        instantiatedRandomIngredient.transform.localScale = Vector3.zero;
        instantiatedRandomIngredient.GetComponent<IngredientInfo>().ingredient = ingredient;

        LeanTween.scale(instantiatedRandomIngredient, Vector3.one, .5f);
        // The ingredient joins the inventory only after the 0.5 s fade-in. It then flies to
        // InventoryButton and is destroyed when its 1.5 s fade-out ends.
        LeanTween.alphaCanvas(instantiatedRandomIngredient.GetComponent<CanvasGroup>(), 1, .5f).setOnComplete(() =>
        {
            instantiatedRandomIngredient.GetComponent<IngredientInfo>().AddIngredientToInventory();

            LeanTween.move(instantiatedRandomIngredient, GameObject.Find("InventoryButton").transform.position, 1).setEase(LeanTweenType.easeInBack);
            LeanTween.scale(instantiatedRandomIngredient, Vector3.zero, 1.5f).setEase(LeanTweenType.easeInBack);
            LeanTween.alphaCanvas(instantiatedRandomIngredient.GetComponent<CanvasGroup>(), 0, 1.5f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
            {
                Destroy(instantiatedRandomIngredient);
            });
        });

        // The wait uses real time, so it also runs while Time.timeScale is 0. Afterwards the idle
        // loop is queued behind the current animation and the shield is lifted, allowing another
        // click.
        yield return new WaitForSecondsRealtime(3);
        transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.AddAnimation(0, "idle", true, 0);

        isShielded = false;
    }
}
