/*
 * Does the same tooltip toggling, but 0.1 s after enable or disable. OnDestroy runs a pending
 * re-enable immediately, since destroying the object would drop the pending Invoke.
 */
using TwoPm.TooltipDemo;
using UnityEngine;

public class ReactToPointerRaycastDisablerDelayed : MonoBehaviour
{
	private void OnEnable()
	{
		// Invoke looks the method up by its string name, so renaming DisableTooltips or
		// EnableTooltips breaks these calls without a compile error.
		Invoke("DisableTooltips", 0.1f);
	}

	private void OnDisable()
	{
		Invoke("EnableTooltips", 0.1f);
	}

	private void OnDestroy()
	{
		if (IsInvoking("EnableTooltips"))
		{
			CancelInvoke("EnableTooltips");
			EnableTooltips();
		}
	}

	public void DisableTooltips()
	{
		ReactToPointer[] tooltips = Object.FindObjectsOfType<ReactToPointer>();
		foreach (ReactToPointer tooltip in tooltips)
		{
			if (!tooltip.transform.IsChildOf(base.transform))
			{
				tooltip.enabled = false;
			}
		}
	}

	public void EnableTooltips()
	{
		ReactToPointer[] tooltips = Object.FindObjectsOfType<ReactToPointer>();
		foreach (ReactToPointer tooltip in tooltips)
		{
			if (!tooltip.transform.IsChildOf(base.transform))
			{
				tooltip.enabled = true;
			}
		}
	}
}
