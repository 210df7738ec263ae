/*
 * Shared scene references for the difficulty buttons, plus isTransitioning, which the buttons set
 * on click to stop hover effects.
 */
using UnityEngine;

public class DifficultyModeSelectionPanel : MonoBehaviour
{
    public GameObject[] difficultyModeSelectionButtons;
    public GameObject difficultyDescriptionChill;
    public GameObject difficultyDescriptionNormal;
    public GameObject difficultyDescriptionTough;
    public GameObject difficultyDescriptionDefault;
    public bool isTransitioning;
}
