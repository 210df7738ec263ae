/*
 * Fades this object's CanvasGroup out over a quarter second, then destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CustomUtility;

public class FadeAndDestroyObject : MonoBehaviour
{

    public void FadeAndDestroy()
    {
        LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
        {
            Destroy(gameObject);
        });
    }

}
