/*
 * Plays interface sounds by name through a copy of one of six template sources, and reports
 * whether the AutismFilter preference is 1.
 */
using UnityEngine;

public class UIAudioManager : MonoBehaviour
{
    public AudioSource ButtonClicked;
    public AudioSource ButtonHovered;
    public AudioSource ScreenChange;
    public AudioSource PanelOpen;
    public AudioSource NewGame;
    public AudioSource Continue;

    public static UIAudioManager instance { get; private set; }

    void Awake()
    {
        instance = this;
    }

    public void Play(string soundString)
    {
        // Unknown names fall back to the click sound.
        AudioSource soundToPlay = ButtonClicked;

        if (soundString == "ButtonClicked")
            soundToPlay = ButtonClicked;
        if (soundString == "ButtonHovered")
            soundToPlay = ButtonHovered;
        if (soundString == "ScreenChange")
            soundToPlay = ScreenChange;
        if (soundString == "PanelOpen")
            soundToPlay = PanelOpen;
        if (soundString == "NewGame")
            soundToPlay = NewGame;
        if (soundString == "Continue")
            soundToPlay = Continue;


        // Each call plays a new copy, so overlapping sounds don't cut each other off; the copy is
        // destroyed after one second, which also stops any longer clip.
        AudioSource newSound = Instantiate(soundToPlay);


        newSound.Play();
        Destroy(newSound.gameObject, 1);
    }

    public bool isAutismFilterOn()
    {
        int autismFilter = Save.instance.PlayerPrefs.GetInt("AutismFilter", 0);

        if (autismFilter == 1)
        {
            return true;
        }

        return false;
    }
}
