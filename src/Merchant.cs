/*
 * Runs a merchant visitor who offers one ingredient for gold. Accepting starts a coroutine that
 * reads the price from the offer label. If the player can pay and the first ingredient under
 * IngredientSpawnSpot is not yet bought, it takes the gold, shows a floating "- price" indicator,
 * adds the ingredient to the inventory, plays the sell animation and one of two happy sounds, and
 * fades the merchant out after one realtime second. If the purchase checks fail, the merchant
 * fades out at once. Rejecting plays the sad animation and sound before the same fade, and
 * CheckIfPlayerCanAffordOfferedIngredient sets the Accept button against the current gold.
 */
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Merchant : MonoBehaviour
{
    public Button acceptButton;
    public Button rejectButton;
    public CustomerPatience patience;
    /// <summary>
    /// This latch lets SellIngredient start the coroutine at most once, even when the coroutine
    /// then fails its purchase checks.
    /// </summary>
    public bool alreadyAcceptedOffer = false;

    public void SellIngredient()
    {
        if (!alreadyAcceptedOffer)
        {
            alreadyAcceptedOffer = true;
            StartCoroutine("SellIngredientCoroutine");
        }
    }

    private IEnumerator SellIngredientCoroutine()
    {
        // int.Parse needs the label text to be a plain integer, for example "15" gives 15; any
        // other text throws. transform.transform is the same object as transform.
        int price = int.Parse(transform.transform.Find("Order").Find("Offer").Find("PriceLabel").Find("PriceText").GetComponent<TMP_Text>().text);

        // A purchase needs the price to be no more than the gold held, for example price 15 with
        // 20 gold passes and leaves 5, and the first child of the spawn spot must not be bought
        // yet.
        if (price <= GameManager.Instance.goldAmount && transform.Find("IngredientSpawnSpot").GetChild(0) != null && !transform.Find("IngredientSpawnSpot").GetChild(0).GetComponent<IngredientInfo>().isBought)
        {
            GameAudioManager.instance.Play("UIGeneralClickPositive");

            // Both buttons and the patience component are turned off, so no second choice and no
            // patience timeout can interrupt the sale.
            acceptButton.interactable = false;
            rejectButton.interactable = false;
            patience.enabled = false;
            GameManager.Instance.goldAmount -= price;
            GameManager.Instance.UpdateGoldAmountText();

            var goldChangeIndicatorInstance = Instantiate(GameManager.Instance.goldChangeIndicatorInPlacePrefab, transform.Find("MerchantGoldChangeIndicatorSpawnPoint"));
            goldChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
            goldChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "- " + price.ToString();
            LeanTween.moveLocalY(goldChangeIndicatorInstance, 3, 0.5f).setOnComplete(() =>
            {
                goldChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            });

            if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
            {
                // While the TutorialManager is enabled, a purchase immediately spawns the
                // cat-in-slime customer type.
                GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().SpawnCustomerWithType(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().catInSlimePrefab);
            }

            transform.Find("IngredientSpawnSpot").GetChild(0).GetComponent<IngredientInfo>().AddIngredientToInventory();
            // isBought is set right after the ingredient is added, so the affordability check will
            // not enable Accept again for the same ingredient.
            transform.Find("IngredientSpawnSpot").GetChild(0).GetComponent<IngredientInfo>().isBought = true;

            LeanTween.alphaCanvas(transform.Find("IngredientSpawnSpot").GetChild(0).GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
            {
               // The ingredient is looked up again by child index when the fade ends, instead of
               // being held in a variable.
               Destroy(transform.Find("IngredientSpawnSpot").GetChild(0).gameObject);
            });
            transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "Sell", false);

            // The integer Random.Range excludes its upper bound, so this yields 0 or 1 and each
            // happy sound has an equal chance.
            var randValue = UnityEngine.Random.Range(0, 2);
            if (randValue == 0)
            {
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("MerchantHappy").GetComponent<AudioSource>());
            }
            else
            {
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("MerchantHappy2").GetComponent<AudioSource>());
            }
            // The one realtime second lets the sell animation play before the merchant fades, even
            // when Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(1);
            GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
        }
        else
        {
            GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
        }
    }

    public void RejectIngredient()
    {
        StartCoroutine("RejectIngredientCoroutine");
    }

    private IEnumerator RejectIngredientCoroutine()
    {
        GameAudioManager.instance.Play("UIGeneralClickNegative");

        acceptButton.interactable = false;
        rejectButton.interactable = false;
        patience.enabled = false;
        transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "sad", false);
        GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("MerchantSad").GetComponent<AudioSource>());
        yield return new WaitForSecondsRealtime(1);
        GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
    }

    /// <summary>
    /// Reads the price from Offer/PriceLabel/PriceText, where the spawner writes it.
    /// </summary>
    public void CheckIfPlayerCanAffordOfferedIngredient()
    {
        // Example: with 10 gold and a price of 12, Accept is turned off. Otherwise it is turned on
        // only when the spawn spot has a first child that is not bought; with no child or a bought
        // ingredient, Accept keeps its current state.
        int price = int.Parse(transform.Find("Order").Find("Offer").Find("PriceLabel").Find("PriceText").GetComponent<TMP_Text>().text);

        if (GameManager.Instance.goldAmount < price)
        {
            transform.Find("Order").Find("Accept").GetComponent<Button>().interactable = false;
        }
        else
        {
            if (transform.Find("IngredientSpawnSpot").childCount != 0)
            {
                if (!transform.Find("IngredientSpawnSpot").GetChild(0).GetComponent<IngredientInfo>().isBought)
                {
                    transform.Find("Order").Find("Accept").GetComponent<Button>().interactable = true;
                }
            }
        }
    }
}
