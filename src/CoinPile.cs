/*
 * Collects a pile of coins when clicked: the first click credits its amount to the shared gold
 * total, updates counters that drive achievements and a tutorial step, spawns a floating +amount
 * label, and sends each child coin flying to the gold icon. The isCollected flag makes every later
 * click do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CoinPile : MonoBehaviour, IPointerClickHandler
{
    public int amount;
    public bool isCollected;

    public void OnPointerClick(PointerEventData eventData)
    {
        StartCollectCoinPileCoroutine();
    }

    public void StartCollectCoinPileCoroutine()
    {
        if (isCollected == false)
        {
            GameManager.Instance.numOfCoinsCollected += 1;
            GameManager.Instance.numOfCoinsGainedFromCustomers += amount;

            // Compares the running total after this pile is counted: 980 plus a 50 pile gives 1030
            // and unlocks Achievement8, and every later pile also calls Achieve for it.
            if (GameManager.Instance.numOfCoinsGainedFromCustomers >= 1000)
            {
                SteamAchievementManager.Instance.Achieve($"Achievement8");
            }

            if (GameManager.Instance.numOfCoinsGainedFromCustomers >= 10000)
            {
                SteamAchievementManager.Instance.Achieve($"Achievement36");
            }

            if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled == true && GameManager.Instance.numOfCoinsCollected == 1)
            {
                TutorialManager.Instance.ShowTutorial(9006);
            }

            GameAudioManager.instance.Play("PickCoins");

            // Set before the animation starts, so a second click during the flight cannot credit
            // the pile twice.
            isCollected = true;
            
            StartCoroutine(CollectCoinPile());

            GameManager.Instance.goldAmount += amount;
            GameManager.Instance.UpdateGoldAmountText();

            GameObject goldChangeIndicatorInstance = Instantiate(GameManager.Instance.goldChangeIndicatorInPlacePrefab, transform.parent);
            goldChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
            goldChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "+ " + amount;
            goldChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color32(158, 255, 176, 255);

            LeanTween.moveLocalY(goldChangeIndicatorInstance, 3f, 0.5f).setOnComplete(() =>
            {
                goldChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            });
        }
    }

    IEnumerator CollectCoinPile()
    {
        // Each child coin starts its half-second flight 0.1 seconds after the previous one, then
        // fades for another half second and is destroyed.
        foreach (Transform coin in transform)
        {
            LeanTween.move(coin.gameObject, GameObject.Find("GoldImage").transform, 0.5f).setEaseInBack().setOnComplete(() => 
            { 
                LeanTween.alphaCanvas(coin.gameObject.GetComponent<CanvasGroup>(), 0, 0.5f).setOnComplete(() => { Destroy(coin.gameObject); }); 
            });

            yield return new WaitForSeconds(0.1f);
        }
    }
}
