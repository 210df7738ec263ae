/*
 * Makes its object pulse endlessly between its starting scale and 1.25, taking 0.35 s each way.
 */
using UnityEngine;

public class ScaleAnim : MonoBehaviour
{
    void Start()
    {
        LeanTween.scale(gameObject, Vector3.one * 1.25f, 0.35f)
            .setEase(LeanTweenType.easeInOutSine)
            .setLoopPingPong();
    }
}
