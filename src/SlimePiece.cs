/*
 * Marks a slime piece so that the vacuum claims it only once.
 */
using UnityEngine;

public class SlimePiece : MonoBehaviour
{
    public bool isBeingVacuumed;
}
