/*
 * On click, flips the card between 180° and 0° Y rotation with a 0.75 s tween.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FlipCard : MonoBehaviour, IPointerClickHandler, IEventSystemHandler
{
	public bool isFlipped;

	public void OnPointerClick(PointerEventData eventData)
	{
		// The 178° and 2° thresholds allow for tween imprecision, and a click while the card is
		// mid-rotation matches neither branch and is ignored.
		if (base.transform.rotation.eulerAngles.y > 178f && !isFlipped)
		{
			LeanTween.rotateY(base.gameObject, 0f, 0.75f);
			isFlipped = true;
		}
		else if (base.transform.rotation.eulerAngles.y < 2f && isFlipped)
		{
			FlipBack();
			isFlipped = false;
		}
	}

	public void FlipBack()
	{
		LeanTween.rotateY(base.gameObject, 180f, 0.75f);
	}
}
