/*
 * Moves from the current scene to the shop and marks that the next day begins.
 */
using UnityEngine;

public class MapConfirmButton : MonoBehaviour
{
    public void Confirm()
    {
        GameManager.Instance.SceneTransition(GameManager.Instance.currentScene, GameManager.Instance.shopParent);
        GameManager.Instance.isProceedingToNextDay = true;
    }
}
