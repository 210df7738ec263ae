/*
 * Picks the control-scheme icon for ControlImage each time the object is enabled. It reads the
 * saved InputMode preference, where 0 is keyboard, 1 Xbox, 2 PlayStation and 3 Steam Deck.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ControlButton : MonoBehaviour
{
    //PUBLIC VARIABLES
    public Image ControlImage;
    public Sprite KeyboardControlIcon;
    public Sprite XboxControlIcon;
    public Sprite PlaystationControlIcon;
    public Sprite SteamDeckControlIcon;

    public void OnEnable()
    {
        int inputMode = Save.instance.PlayerPrefs.GetInt("InputMode", 0);

        Debug.Log("inputMode: " + inputMode);

        // On a Steam Deck the icon is always the Steam Deck one. If the stored mode is still the
        // default 0, mode 3 is saved and MainMenu reloads so the choice takes effect.
        if (SteamManager.Initialized && Steamworks.SteamUtils.IsSteamRunningOnSteamDeck())
        {
            inputMode = 3;
            if (Save.instance.PlayerPrefs.GetInt("InputMode", 0) == 0)
            {
                Save.instance.PlayerPrefs.SetInt("InputMode", 3);
                SceneManager.LoadScene("MainMenu");
            }
        }
        // Values outside 0 to 3 match no case and leave the sprite unchanged.
        switch (inputMode)
        {
        case 0: //Input: Mouse & Keyboard
                ControlImage.sprite = KeyboardControlIcon;
                break;
            case 1: //Input: Xbox
                ControlImage.sprite = XboxControlIcon;
                break;
            case 2: //Input: Playstation
                ControlImage.sprite = PlaystationControlIcon;
                break;
            case 3: //Input: SteamDeck
                ControlImage.sprite = SteamDeckControlIcon;
                break;
        }
    }
}
