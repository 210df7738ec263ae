using TwoPm.TooltipDemo;
using UnityEngine;

public class ReactToPointerRaycastDisablerDelayed : MonoBehaviour
{
	private void OnEnable()
	{
		// Invoke calls these methods by name, so renaming them silently breaks the delayed toggle.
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
		ReactToPointer[] array = Object.FindObjectsOfType<ReactToPointer>();
		foreach (ReactToPointer obj in array)
		{
			// Toggles every active tooltip except those under this object.
			if (!obj.transform.IsChildOf(base.transform))
			{
				obj.enabled = false;
			}
		}
	}

	public void EnableTooltips()
	{
		ReactToPointer[] array = Object.FindObjectsOfType<ReactToPointer>();
		foreach (ReactToPointer obj in array)
		{
			if (!obj.transform.IsChildOf(base.transform))
			{
				obj.enabled = true;
			}
		}
	}
}
