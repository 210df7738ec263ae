/*
 * On wide views (aspect 1.7 or more, e.g. 16:9 ≈ 1.78), shifts this object 70 units left once.
 */
using UnityEngine;

public class LeftLeanable : MonoBehaviour
{
	private void Start()
	{
		if (Camera.main.aspect >= 1.7)
		{
			base.transform.localPosition = new Vector3(base.transform.localPosition.x - 70f, base.transform.localPosition.y, base.transform.localPosition.z);
		}
	}
}
