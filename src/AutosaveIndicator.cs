/*
 * Pulses the indicator's alpha in a three-count ping-pong loop, then fades it out over 0.5 s and
 * destroys it.
 */
using UnityEngine;

public class AutosaveIndicator : MonoBehaviour
{
    void Start()
    {
        LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 1, 0.5f).setLoopPingPong(3).setOnComplete(() =>
        {
            LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0, 0.5f).setOnComplete(() =>
            {
                Destroy(gameObject);
            });
        });
    }
}
