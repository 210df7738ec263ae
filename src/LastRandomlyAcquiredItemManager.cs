/*
 * Keeps only the last sibling visible: every frame, each earlier child is told to fade out and
 * deactivate.
 */
using UnityEngine;

public class LastRandomlyAcquiredItemManager : MonoBehaviour
{
	private void Update()
	{
		if (base.transform.childCount > 1)
		{
			foreach (Transform item in base.transform)
			{
				if (item.GetSiblingIndex() != base.transform.childCount - 1)
				{
					item.GetComponent<FadeAndDestroy>().FadeAndDestroyObject();
				}
			}
		}
	}
}
