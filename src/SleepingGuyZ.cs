/*
 * Implements a clickable Z that floats up from a sleeping sheep and may wake it; each click raises
 * the shared chance for the next click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SleepingGuyZ : MonoBehaviour, IPointerClickHandler
{
    private bool isClicked;

    void Start()
    {
        // Starts at a random local x from -50 to 49, 100 units up. It then rises to world y 20
        // over 5 s while shaking sideways, and fades out when the rise ends.
        transform.localPosition = new Vector3(UnityEngine.Random.Range(-50, 50), 100, 0);
        LeanTween.scale(gameObject, Vector3.one, 0.5f);
        LeanTween.moveY(gameObject, 20f, 5f).setOnComplete(() =>
        {
            GetComponent<FadeAndDestroy>().FadeAndDestroyObject();
        });
        LeanTween.moveX(gameObject, transform.position.x + 1f, 5f).setEase(LeanTweenType.easeShake).setLoopClamp();

        if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
        {
            transform.GetChild(1).gameObject.SetActive(true);
        }

        if (GameManager.Instance.currentDifficultyMode == "Chill")
        {
            GameManager.Instance.sleepingSheepWakeUpProbability = 50;
        }
    }

    /// <summary>
    /// isClicked makes any later click do nothing. Outside the tutorial, a roll from 0 to 99 below
    /// the probability wakes the parent SleepingGuy. The probability then rises by 10, capped at
    /// 100, whether or not the sheep woke; for example, 35, then 45, then 55.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (!isClicked)
        {
            GameAudioManager.instance.Play("SleepingGuyZPop");

            transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "click-fx", false);
            LeanTween.cancel(gameObject);
            LeanTween.delayedCall(0.4f, () =>
            {
                GetComponent<FadeAndDestroy>().FadeAndDestroyObject();
            });

            isClicked = true;

            if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
            {
                transform.parent.GetComponent<SleepingGuy>().WakeUp();
            }
            else
            {
                if (UnityEngine.Random.Range(0, 100) < GameManager.Instance.sleepingSheepWakeUpProbability)
                {
                    transform.parent.GetComponent<SleepingGuy>().WakeUp();
                }
                GameManager.Instance.sleepingSheepWakeUpProbability += 10;
                GameManager.Instance.sleepingSheepWakeUpProbability = GameManager.Instance.sleepingSheepWakeUpProbability >= 100 ? 100 : GameManager.Instance.sleepingSheepWakeUpProbability;
            }
        }
    }
}
