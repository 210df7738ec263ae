/*
 * Fades the CanvasGroup in on start and on every enable. FadeAndDestroyObject fades it out and
 * then deactivates the object rather than destroying it; unscaled time lets both run while the
 * game is paused.
 */
using UnityEngine;

public class FadeAndDestroy : MonoBehaviour
{
	private void Start()
	{
		FadeIn();
	}

	private void OnEnable()
	{
		FadeIn();
	}

	public void FadeAndDestroyObject()
	{
		LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0f, 0.25f).setIgnoreTimeScale(useUnScaledTime: true).setOnComplete((System.Action)delegate
		{
			base.gameObject.SetActive(value: false);
		});
	}

	public void FadeIn()
	{
		LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 1f, 0.25f).setIgnoreTimeScale(useUnScaledTime: true);
	}
}
