/*
 * Handles clicks on a sanctuary home that grants random ingredients once per day, depending on
 * which home upgrades GameManager reports as used. Each upgrade check is independent, so one click
 * can pay out several times: the gnome home gives a mineral and then a plant, the beast home an
 * oddity, and the familiar home any ingredient. Each grant spawns the ingredient at this home,
 * fades it in, raises it and then starts its floating animation. GameManager's
 * specialLastInteractedDay and the didGrantRewards flag, which resets on each enable, stop repeat
 * rewards. Disabling the home tells the parent's SanctuaryUpgradePlacer to turn its effect off.
 */
using CustomUtility;
using UnityEngine;
using UnityEngine.EventSystems;


public class FamiliarHouse : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private bool didGrantRewards = false;

    private void OnEnable()
    {
        didGrantRewards = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {   
        // GameObject.Find only returns active objects, so once the alert has been hidden, later
        // clicks find nothing to fade.
        GameObject alertSpecial = GameObject.Find("AlertSpecial");
        if (alertSpecial != null)
        {
            // Fades the alert out before hiding it.
            LeanTween.alphaCanvas(alertSpecial.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() => alertSpecial.SetActive(false));
        }

        // All three guards must hold: no reward since the last enable, build mode off, and no
        // visit marked for today.
        if (didGrantRewards == false && GameManager.Instance.isBuildModeOn == false && GameManager.Instance.specialLastInteractedDay != GameManager.Instance.day)
        {
            if (GameManager.Instance.isGnomeHomeUpgradeUsed)
            {
                // The plant follows 0.35 seconds later, so the two pickups appear one after the
                // other.
                GrantRandomMineral();
                LeanTween.delayedCall(0.35f, () =>
                {
                    GrantRandomPlant();
                });
                didGrantRewards = true;
                
            }

            if (GameManager.Instance.isBeastHomeUpgradeUsed)
            {
                GrantRandomOddity();
                didGrantRewards = true;
                
            }

            if (GameManager.Instance.isFamiliarHomeUpgradeUsed)
            {
                GrantRandomIngredient();
                didGrantRewards = true;
                
            }

            // The day is marked and the sound plays whenever the guard passes, even with no
            // upgrade in use, so one qualifying click uses up the day.
            GameManager.Instance.specialLastInteractedDay = GameManager.Instance.day;
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("FamiliarHouse").GetComponent<AudioSource>());
        }
    }

    void GrantRandomIngredient()
    {
        // The pick is uniform over the full ingredient list. The int overload of Random.Range
        // excludes its upper bound, so the index stays inside the list.
        Ingredient randomIngredient = GameManager.Instance.ingredients.ingredients[Random.Range(0, GameManager.Instance.ingredients.ingredients.Count)];

        // The ingredient is spawned under this home so it starts at the home's position. It is
        // then moved under Sanctuary, keeping its world position, and set last so it draws on top.
        GameObject instantiatedRandomIngredient = GameObject.Instantiate(GameManager.Instance.ingredientPrefab, transform);
        instantiatedRandomIngredient.GetComponent<CanvasGroup>().alpha = 0;
        instantiatedRandomIngredient.GetComponent<IngredientInfo>().ingredient = randomIngredient;
        instantiatedRandomIngredient.transform.SetParent(GameObject.Find("Sanctuary").transform);
        instantiatedRandomIngredient.transform.SetAsLastSibling();

        // The fade-in and the 2-unit rise run together over half a second, and floating starts
        // when the rise ends.
        LeanTween.alphaCanvas(instantiatedRandomIngredient.GetComponent<CanvasGroup>(), 1, 0.5f);
        LeanTween.moveY(instantiatedRandomIngredient, transform.position.y + 2f, 0.5f).setOnComplete(() =>
        {
            instantiatedRandomIngredient.GetComponent<IngredientInfo>().PlayFloatingAnimation();
        });
    }

    void GrantRandomOddity()
    {
        // This follows the same spawn steps as GrantRandomIngredient but draws only from
        // ingredients of type Oddity.
        Ingredient randomOddity = GameManager.Instance.ingredients.GetIngredientsByType("Oddity")[Random.Range(0, GameManager.Instance.ingredients.GetIngredientsByType("Oddity").Count)];

        GameObject instantiatedRandomOddity = GameObject.Instantiate(GameManager.Instance.ingredientPrefab, transform);
        instantiatedRandomOddity.GetComponent<CanvasGroup>().alpha = 0;
        instantiatedRandomOddity.GetComponent<IngredientInfo>().ingredient = randomOddity;
        instantiatedRandomOddity.transform.SetParent(GameObject.Find("Sanctuary").transform);
        instantiatedRandomOddity.transform.SetAsLastSibling();

        LeanTween.alphaCanvas(instantiatedRandomOddity.GetComponent<CanvasGroup>(), 1, 0.5f);
        LeanTween.moveY(instantiatedRandomOddity, transform.position.y + 2f, 0.5f).setOnComplete(() =>
        {
            instantiatedRandomOddity.GetComponent<IngredientInfo>().PlayFloatingAnimation();
        });

        // When the active ritual id is 6202, an extra random plant comes with the oddity. It rises
        // 4 units instead of 2, so it ends above the oddity, and it is not moved under Sanctuary,
        // so it stays a child of this home.
        if (GameManager.Instance.activeRitualId == 6202)
        {
            Ingredient randomPlant = GameManager.Instance.ingredients.GetIngredientsByType("Plant")[Random.Range(0, GameManager.Instance.ingredients.GetIngredientsByType("Plant").Count)];

            var instantiatedRandomPlant = GameObject.Instantiate(GameManager.Instance.ingredientPrefab, transform);
            instantiatedRandomPlant.GetComponent<CanvasGroup>().alpha = 0;
            instantiatedRandomPlant.GetComponent<IngredientInfo>().ingredient = randomPlant;

            LeanTween.alphaCanvas(instantiatedRandomPlant.GetComponent<CanvasGroup>(), 1, 0.5f);
            LeanTween.moveY(instantiatedRandomPlant, transform.position.y + 4f, 0.5f).setOnComplete(() =>
            {
                instantiatedRandomPlant.GetComponent<IngredientInfo>().PlayFloatingAnimation();
            });
        }

    }

    /// <summary>
    /// This is public, like GrantRandomPlant, and uses the same spawn steps with the Mineral list.
    /// </summary>
    public void GrantRandomMineral()
    {
        Ingredient randomMineral = GameManager.Instance.ingredients.GetIngredientsByType("Mineral")[Random.Range(0, GameManager.Instance.ingredients.GetIngredientsByType("Mineral").Count)];

        GameObject instantiatedRandomMineral = GameObject.Instantiate(GameManager.Instance.ingredientPrefab, transform);
        instantiatedRandomMineral.GetComponent<CanvasGroup>().alpha = 0;
        instantiatedRandomMineral.GetComponent<IngredientInfo>().ingredient = randomMineral;
        instantiatedRandomMineral.transform.SetParent(GameObject.Find("Sanctuary").transform);
        instantiatedRandomMineral.transform.SetAsLastSibling();

        LeanTween.alphaCanvas(instantiatedRandomMineral.GetComponent<CanvasGroup>(), 1, 0.5f);
        LeanTween.moveY(instantiatedRandomMineral, transform.position.y + 2f, 0.5f).setOnComplete(() =>
        {
            instantiatedRandomMineral.GetComponent<IngredientInfo>().PlayFloatingAnimation();
        });
    }

    public void GrantRandomPlant()
    {
        Ingredient randomPlant = GameManager.Instance.ingredients.GetIngredientsByType("Plant")[Random.Range(0, GameManager.Instance.ingredients.GetIngredientsByType("Plant").Count)];

        GameObject instantiatedRandomPlant = GameObject.Instantiate(GameManager.Instance.ingredientPrefab, transform);
        instantiatedRandomPlant.GetComponent<CanvasGroup>().alpha = 0;
        instantiatedRandomPlant.GetComponent<IngredientInfo>().ingredient = randomPlant;
        instantiatedRandomPlant.transform.SetParent(GameObject.Find("Sanctuary").transform);
        instantiatedRandomPlant.transform.SetAsLastSibling();

        LeanTween.alphaCanvas(instantiatedRandomPlant.GetComponent<CanvasGroup>(), 1, 0.5f);
        LeanTween.moveY(instantiatedRandomPlant, transform.position.y + 2f, 0.5f).setOnComplete(() =>
        {
            instantiatedRandomPlant.GetComponent<IngredientInfo>().PlayFloatingAnimation();
        });
    }

    void OnDisable()
    {
        // The parent must carry a SanctuaryUpgradePlacer.
        transform.parent.GetComponent<SanctuaryUpgradePlacer>().DisableUpgradeEffect();
    }
}
