/*
 * Loops this object's scale to 1.1 and back, 0.25 s each way, from each enable.
 */
using UnityEngine;

public class DiceSlotFrame : MonoBehaviour
{
	void OnEnable()
	{
		LeanTween.scale(gameObject, Vector3.one * 1.1f, 0.25f).setLoopPingPong();
	}
}
