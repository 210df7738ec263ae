/*
 * Swings the object back and forth endlessly: an elastic ease to -20 degrees on Z over 1.5
 * seconds, then to +20, with each completion starting the next swing.
 */
using UnityEngine;

public class BellAnim : MonoBehaviour
{
    private void OnEnable()
    {
        RotateAnim();
    }

    public void RotateAnim()
    {
        LeanTween.rotateZ(gameObject, -20f, 1.5f).setEase(LeanTweenType.easeInOutElastic).setOnComplete(
            () =>
            {
                LeanTween.rotateZ(gameObject, 20f, 1.5f).setEase(LeanTweenType.easeInOutElastic).setOnComplete(
                    () =>
                    {
                        RotateAnim();
                    });
            });
    }
}
