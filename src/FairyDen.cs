/*
 * Handles clicks on a sanctuary fairy den that can hand out fairy dust at most once per day. With
 * the cage upgrade, a click grants dust directly. With the branch upgrade, the first click costs
 * one gold, and dust can only come after the den is enabled again, on a 65% roll. The three
 * serialized flags carry this state between clicks and enables, and GameManager's
 * fairyDenLastInteractedDay blocks further visits once a day is marked. Disabling the den tells
 * the parent's SanctuaryUpgradePlacer to turn its effect off.
 */
using CustomUtility;
using UnityEngine;
using UnityEngine.EventSystems;

public class FairyDen : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private bool didGrantRewards = false;
    [SerializeField] private bool leftGoldInTheStump = false;
    [SerializeField] private bool readyToCollect = false;

    private void OnEnable()
    {
        // Each enable allows one new reward. Gold left in the stump earlier only becomes
        // collectable here, so the branch payout needs the den to be enabled again after paying.
        didGrantRewards = false;

        if (leftGoldInTheStump == true)
        {
            readyToCollect = true;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        GameObject alertFairyDen = GameObject.Find("AlertFairyDen");
        if (alertFairyDen != null)
        {
            LeanTween.alphaCanvas(alertFairyDen.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() => alertFairyDen.SetActive(false));
        }

        // Nothing happens in build mode or once the den has been marked for today.
        if (GameManager.Instance.isBuildModeOn == false && GameManager.Instance.fairyDenLastInteractedDay != GameManager.Instance.day)
        {
            // A cage grant also sets didGrantRewards, which blocks the branch payout below until
            // the next enable; the branch gold cost still runs on this same click.
            if (GameManager.Instance.isFairyinaCageUpgradeUsed && didGrantRewards == false)
            {
                GrantFairyDust();
                didGrantRewards = true;
                GameManager.Instance.fairyDenLastInteractedDay = GameManager.Instance.day;
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("FairyInACage").GetComponent<AudioSource>());
            }

            if (GameManager.Instance.isFairyonaBranchUpgradeUsed)
            {
                if (leftGoldInTheStump == false)
                {
                    // Paying marks the day. Because readyToCollect is only set on enable, the
                    // paying click can never also collect.
                    GameManager.Instance.goldAmount -= 1;
                    GameManager.Instance.UpdateGoldAmountText();

                    // A '- 1' indicator is spawned on the den. It rises 3 units over half a
                    // second, then fades out and destroys itself.
                    GameObject goldChangeIndicatorInstance = GameObject.Instantiate(GameManager.Instance.goldChangeIndicatorInPlacePrefab, transform);
                    goldChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                    goldChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMPro.TMP_Text>().text = "- 1";
                    LeanTween.moveLocalY(goldChangeIndicatorInstance, 3, 0.5f).setOnComplete(() =>
                    {
                        goldChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                    });

                    leftGoldInTheStump = true;
                    GameManager.Instance.fairyDenLastInteractedDay = GameManager.Instance.day;
                    GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("FairyOnABranch").GetComponent<AudioSource>());
                }

                // With ints, Random.Range excludes 100, so 65 of the values 0 to 99 pass, a 65%
                // chance. A failed roll leaves the day unmarked, so another click that day rolls
                // again.
                if (Random.Range(0, 100) >= 35 && readyToCollect == true && didGrantRewards == false)
                {
                    GrantFairyDust();
                    didGrantRewards = true;
                    GameManager.Instance.fairyDenLastInteractedDay = GameManager.Instance.day;

                    GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("FairyOnABranch").GetComponent<AudioSource>());

                    // Both flags are reset, so the next payout needs another gold and another
                    // enable.
                    readyToCollect = false;
                    leftGoldInTheStump = false;
                }
            }
        }
    }

    void GrantFairyDust()
    {
        Ingredient fairyDust = GameManager.Instance.ingredients.GetIngredientById(2016);

        // The dust is spawned as a child of the den so it starts there. It is then moved under
        // Sanctuary, keeping its world position, and placed last so it draws above its siblings.
        GameObject instantiatedfairyDust = GameObject.Instantiate(GameManager.Instance.ingredientPrefab, transform);
        instantiatedfairyDust.GetComponent<CanvasGroup>().alpha = 0;
        instantiatedfairyDust.GetComponent<IngredientInfo>().ingredient = fairyDust;
        instantiatedfairyDust.transform.SetParent(GameObject.Find("Sanctuary").transform);
        instantiatedfairyDust.transform.SetAsLastSibling();

        // It fades in while rising 2 units over half a second, and the floating animation starts
        // only after the rise ends.
        LeanTween.alphaCanvas(instantiatedfairyDust.GetComponent<CanvasGroup>(), 1, 0.5f);
        LeanTween.moveY(instantiatedfairyDust, transform.position.y + 2f, 0.5f).setOnComplete(() =>
        {
            instantiatedfairyDust.GetComponent<IngredientInfo>().PlayFloatingAnimation();
        });
    }

    void OnDisable()
    {
        // The parent must carry a SanctuaryUpgradePlacer.
        transform.parent.GetComponent<SanctuaryUpgradePlacer>().DisableUpgradeEffect();
    }

}
