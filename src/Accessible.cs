/*
 * Marks a game object with a public accessible flag, true by default.
 */
using UnityEngine;

public class Accessible : MonoBehaviour
{

	public bool accessible = true;
}
