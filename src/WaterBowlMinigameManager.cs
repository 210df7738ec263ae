/*
 * Clears alreadyAddedIngredient each time the minigame object is enabled.
 */
using UnityEngine;

public class WaterBowlMinigameManager : MonoBehaviour
{
    public bool alreadyAddedIngredient;
    public string state;

    private void OnEnable()
    {
        alreadyAddedIngredient = false;
    }
}
