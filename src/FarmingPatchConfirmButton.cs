/*
 * Unlocks the patch that a FarmingPatch click stored in farmingPatch, charges the current price,
 * and then refreshes every patch's tooltip.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

public class FarmingPatchConfirmButton : MonoBehaviour 
{
    public GameObject farmingPatch;

    public void UnlockFarmingPatch()
    {
        List<GameObject> farmingPatches = GameObject.FindGameObjectsWithTag("FarmingPatch").ToList<GameObject>();
        int numOfLockedPatches = farmingPatches.Where(patch => patch.GetComponent<FarmingPatch>().isLocked).Count();

        // Recomputed at click time as (6 - locked + 1) * 40. For example, 4 locked patches cost
        // 120.
        int cost = ((6 - numOfLockedPatches + 1) * 40);

        // Nothing happens unless the patch is still locked and the gold covers the cost.
        if (farmingPatch.GetComponent<FarmingPatch>().isLocked && cost <= GameManager.Instance.goldAmount)
        {
            GameAudioManager.instance.Play("UIGeneralClickPositive");
            farmingPatch.GetComponent<Image>().color = Color.white;
            GameManager.Instance.goldAmount -= cost;
            GameManager.Instance.UpdateGoldAmountText();

            GameObject goldChangeIndicatorInstance = Instantiate(GameManager.Instance.goldChangeIndicatorInPlacePrefab, farmingPatch.transform);
            goldChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);
            goldChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMPro.TMP_Text>().text = "- " + cost.ToString();
            LeanTween.moveLocalY(goldChangeIndicatorInstance, 3f, 0.5f).setOnComplete(() =>
            {
                goldChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            });

            farmingPatch.GetComponent<FarmingPatch>().isLocked = false;
            // Treats the patch's first child as the lock overlay, fading it out and then
            // destroying it.
            LeanTween.alphaCanvas(farmingPatch.transform.GetChild(0).GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
            {
                Destroy(farmingPatch.transform.GetChild(0).gameObject);
            });

            // Runs after isLocked is cleared, so the refreshed prices count one fewer locked
            // patch. For example, unlocking at 4 locked (120) leaves 3 locked and a next price of
            // 160.
            foreach (Transform patchTransform in farmingPatch.transform.parent.GetComponent<FarmingManager>().farmingPatches)
            {
                patchTransform.GetComponent<FarmingPatch>().UpdateTooltipMessage();
            }
        }
    }
}
