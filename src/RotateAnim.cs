/*
 * Each enable starts an elastic ping-pong tilt to -20 degrees about Z over 2 s.
 */
using UnityEngine;
using TMPro;

public class RotateAnim : MonoBehaviour
{
    void OnEnable()
    {
        LeanTween.rotateZ(gameObject, -20f, 2f).setEase(LeanTweenType.easeInOutElastic).setLoopPingPong();
    }
}
