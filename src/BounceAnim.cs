/*
 * Fades the object's CanvasGroup in over 0.25 seconds, then endlessly pulses its scale between its
 * start size and 1.25 times.
 */
using UnityEngine;

public class BounceAnim : MonoBehaviour
{
    void Start()
    {
        LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(
            () =>
            {
                LeanTween.scale(gameObject, Vector3.one * 1.25f, 0.35f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
            }
            );
    }
}
