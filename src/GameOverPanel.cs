/*
 * Retry clears the save through the menu canvas's Menu component, then loads MainMenu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOverPanel : MonoBehaviour
{
    public GameObject menuCanvas;

    public void Retry()
    {
        menuCanvas.GetComponent<Menu>().ResetSave();
        SceneManager.LoadScene("MainMenu");
    }
}
