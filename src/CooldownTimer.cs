/*
 * Drains this Image's fill from 1 to 0 as cooldownTimer rises toward cooldown (15 of 30 seconds
 * gives 0.5), then fades out and deactivates the parent. Shop upgrade timers pause while a
 * dialogue box shows; the others pause once the dreamy perfume upgrade is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class CooldownTimer : MonoBehaviour
{
    public float cooldown;
    public float cooldownTimer;

    void Update()
    {
        if (transform.parent.parent.name.StartsWith("ShopUpgrade"))
        {
            if (cooldownTimer < cooldown && GameManager.Instance.isDisplayingDialogueBox == false)
            {
                cooldownTimer += Time.deltaTime;
                GetComponent<Image>().fillAmount = (1 - Mathf.Clamp01(cooldownTimer / cooldown));
                CheckIfOutOfPatience();
            }
        }
        else
        {
            if (cooldownTimer < cooldown && GameManager.Instance.isDreamyPerfumeUpgradeUsed == false)
            {
                cooldownTimer += Time.deltaTime;
                GetComponent<Image>().fillAmount = (1 - Mathf.Clamp01(cooldownTimer / cooldown));
                CheckIfOutOfPatience();
            }
        }
    }

    private void CheckIfOutOfPatience()
    {
        // The clamp turns any overshoot past cooldown into exactly 0, so this fires on the last
        // frame that advances the timer.
        if (GetComponent<Image>().fillAmount == 0)
        {
            LeanTween.alphaCanvas(transform.parent.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() => { transform.parent.gameObject.SetActive(false); });
        }
    }
}
