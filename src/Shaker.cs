/*
 * Publishes the latest awakened Shaker through the static instance property.
 */
using UnityEngine;

public class Shaker : MonoBehaviour
{	
	public Animator animator;
	public static Shaker instance { get; private set; }

	private void Awake()
	{
		instance = this;
	}
	
	public void Shake()
	{
	}

	public void ShakeLight()
	{
	}
}
