/*
 * Plays background music through one AudioSource, with volume set to master volume times track
 * volume from the preferences. Start picks the first main menu clip when isMainMenu is set and, if
 * nothing is playing, starts playback after musicStartDelay real-time seconds.
 * ChangeMusicIntensity starts that delayed playback again when the value changes.
 */
using System.Collections;
using UnityEngine;

public class Music : MonoBehaviour
{
    public AudioSource source;
    public int musicStartDelay;
    public bool isMainMenu;
    public AudioClip[] mainmenu;
    public AudioClip[] game;
    public int TrackId;
    int currentMusicIntensityValue;

    public static Music instance { get; private set; }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        float MasterVolume = Save.instance.PlayerPrefs.GetFloat("MasterVolume", 1f);
        float TrackVolume = Save.instance.PlayerPrefs.GetFloat("TrackVolume", 0.5f);

        if (isMainMenu)
        {
            source.clip = mainmenu[0];
        }

        source.volume = MasterVolume * TrackVolume;

        if (source.isPlaying == false)
        {
            StartCoroutine(PlayMusic());
        }
    }

    public IEnumerator PlayMusic()
    {
        // Real-time wait, so the delay still runs out when timeScale is 0 during a pause.
        yield return new WaitForSecondsRealtime(musicStartDelay);

        source.Play();
    }

    public void ChangeMusicIntensity(int value)
    {
        Debug.Log("Changing Intensity");
        // Only the stored value changes and the clip stays the same, so a new value plays the
        // current clip again from its start after the delay.
        if (value != currentMusicIntensityValue)
        {
            float MasterVolume = Save.instance.PlayerPrefs.GetFloat("MasterVolume", 1f);
            float TrackVolume = Save.instance.PlayerPrefs.GetFloat("TrackVolume", 0.5f);

            source.volume = MasterVolume * TrackVolume;

            StartCoroutine(PlayMusic());

            currentMusicIntensityValue = value;
        }

    }



    public void OnAudioSettingsChanged()
    {
        float MasterVolume = Save.instance.PlayerPrefs.GetFloat("MasterVolume", 1f);
        float TrackVolume = Save.instance.PlayerPrefs.GetFloat("TrackVolume", 0.5f);

        // Normalize so our values are clamped between 0 and 1.
        while (MasterVolume > 1)
            MasterVolume /= 10;

        // Example: a stored 80 becomes 8, then 0.8; values at or below 1 pass through unchanged.
        while (TrackVolume > 1)
            TrackVolume /= 10;

        source.volume = MasterVolume * TrackVolume;
    }
    void Update()
    {

    }
}
