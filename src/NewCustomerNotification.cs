/*
 * Shows a notification that fades out over 0.25 s and destroys itself once skipDuration seconds, 2
 * by default, have passed.
 */
using UnityEngine;

public class NewCustomerNotification : MonoBehaviour
{
    public float skipDuration = 2f;
    public float skipTimer = 0;
    public bool isFading = false;

    private void Update()
    {
        // The timer uses scaled deltaTime, so it stops while Time.timeScale is 0. Once it reaches
        // skipDuration, Update stops counting, and isFading makes sure only one fade starts.
        if (skipTimer < skipDuration)
        {
            skipTimer += Time.deltaTime;
            CheckIfCanSkip();
        }
    }

    private void CheckIfCanSkip()
    {
        if (skipTimer >= skipDuration)
        {
            if (!isFading)
            {
                isFading = true;
                LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
                {
                    Destroy(gameObject);
                });
            }
        }
    }
}
