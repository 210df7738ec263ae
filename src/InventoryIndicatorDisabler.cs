/*
 * Each time the indicator is enabled, it waits four seconds, then fades its CanvasGroup out over
 * 0.5 s and deactivates itself.
 */
using System.Collections;
using UnityEngine;

public class InventoryIndicatorDisabler : MonoBehaviour
{
	private void OnEnable()
	{
		StartCoroutine(FadeOut());
	}

	private IEnumerator FadeOut()
	{
		yield return new WaitForSeconds(4f);
		if (base.gameObject.activeInHierarchy)
		{
			LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0f, 0.5f).setOnComplete((System.Action)delegate
			{
				base.gameObject.SetActive(value: false);
			});
		}
	}
}
