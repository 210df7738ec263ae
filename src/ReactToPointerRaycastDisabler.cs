/*
 * While this panel is enabled, it turns off every ReactToPointer outside its own hierarchy and
 * turns them back on when the panel is disabled. Two panel clones skip this while their minigame
 * clone is found.
 */
using TwoPm.TooltipDemo;
using UnityEngine;

public class ReactToPointerRaycastDisabler : MonoBehaviour
{
	private void OnEnable()
	{
		// OnDisable repeats these name checks, so a skipped disable is matched by a skipped
		// re-enable as long as the minigame is still found.
		if (base.transform.name == "IngredientSelectionPanel(Clone)" && GameObject.Find("PoisonCleaningMinigame(Clone)") != null)
		{
			return;
		}
		if (base.transform.name == "IngredientSelectionPanelVerticallyScrollableVariant(Clone)" && GameObject.Find("Enchantment Minigame(Clone)") != null)
		{
			return;
		}
		ReactToPointer[] tooltips = Object.FindObjectsOfType<ReactToPointer>();
		foreach (ReactToPointer tooltip in tooltips)
		{
			// IsChildOf is true for this transform itself too, so this panel's own tooltips stay
			// untouched.
			if (!tooltip.transform.IsChildOf(base.transform))
			{
				tooltip.enabled = false;
			}
		}
	}

	private void OnDisable()
	{
		if (base.transform.name == "IngredientSelectionPanel(Clone)" && GameObject.Find("PoisonCleaningMinigame(Clone)") != null)
		{
			return;
		}
		if (base.transform.name == "IngredientSelectionPanelVerticallyScrollableVariant(Clone)" && GameObject.Find("Enchantment Minigame(Clone)") != null)
		{
			return;
		}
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
