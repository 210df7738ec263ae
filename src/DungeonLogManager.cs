/*
 * Destroys the first child once per frame while more than 30 children remain.
 */
using UnityEngine;

public class DungeonLogManager : MonoBehaviour
{
	private void Update()
	{
		if (base.transform.childCount > 30)
		{
			Object.Destroy(base.transform.GetChild(0).gameObject);
		}
	}
}
