/*
 * On enable, starts two endless ping-pong tweens together: scale to 1.2 over 0.5 seconds and Z
 * rotation to -20 degrees over 2 seconds.
 */
using UnityEngine;

public class BounceRotateAnim : MonoBehaviour
{
    private void OnEnable()
    {
        LeanTween.scale(gameObject, Vector3.one * 1.2f, 0.5f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
        LeanTween.rotateZ(gameObject, -20f, 2f).setEase(LeanTweenType.easeInOutElastic).setLoopPingPong();
    }
}
