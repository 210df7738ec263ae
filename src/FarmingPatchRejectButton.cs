/*
 * Closes the panel holding this button by fading its parent's CanvasGroup out over 0.25 s and then
 * destroying the parent. The sound is optional.
 */
using UnityEngine;

public class FarmingPatchRejectButton : MonoBehaviour
{
    public void ClosePanel(bool playSound)
    {
        if (playSound)
        {
            GameAudioManager.instance.Play("UIGeneralClickNegative");
        }
        LeanTween.alphaCanvas(transform.parent.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
            {
                Destroy(transform.parent.gameObject);
            });
    }
}
