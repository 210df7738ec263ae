/*
 * Pauses and resumes play by setting timeScale, swapping the cursor sprites and turning a low-pass
 * filter on the object named Music on or off. Awake switches every Animator under the menu,
 * inactive ones included, to unscaled time so the pause menu still animates at timeScale 0.
 */
using UnityEngine;
using UnityEngine.UI;
using ScratchCard;
using UnityEngine.SceneManagement;

public class PauseManager : MonoBehaviour
{
    public GameObject menu;
    public Animator[] animators;

    public static PauseManager instance { get; private set; }

    // Start is called before the first frame update
    void Awake()
    {
        instance = this;

        animators = menu.GetComponentsInChildren<Animator>(true);
        foreach (Animator anim in animators)
        {
            anim.updateMode = AnimatorUpdateMode.UnscaledTime;
        }


    }
    public void PauseGame()
    {
        GameManager.Instance.normalCursor.GetComponent<Image>().sprite = GameManager.Instance.defaultNormalCursorImage;
        GameManager.Instance.holdingCursor.GetComponent<Image>().sprite = GameManager.Instance.defaultHoldingCursorImage;

        // Muffles the music by cutting frequencies above 1500 Hz while paused.
        GameObject.Find("Music").GetComponent<AudioLowPassFilter>().cutoffFrequency = 1500f;
        GameObject.Find("Music").GetComponent<AudioLowPassFilter>().enabled = true;

        Time.timeScale = 0f;
    }

    public void ContinueGame()
    {
        // When the DirtyLayer scratch mask is found and enabled, both cursor states get the chisel
        // sprite back instead of the defaults set by PauseGame.
        if (GameObject.Find("DirtyLayer") != null && GameObject.Find("DirtyLayer").GetComponent<ScratchCardMaskUGUI>().enabled == true)
        {
            GameManager.Instance.normalCursor.GetComponent<Image>().sprite = GameManager.Instance.chiselCursorImage;
            GameManager.Instance.holdingCursor.GetComponent<Image>().sprite = GameManager.Instance.chiselCursorImage;
        }

        // The filter stays on while a MapPanel clone is open.
        if (GameObject.Find("MapPanel(Clone)") == null)
        {
            GameObject.Find("Music").GetComponent<AudioLowPassFilter>().enabled = false;
        }

        Time.timeScale = 1f;
    }
}
