/*
 * Sets the AudioSource on this object to master volume times speech volume, once at Start and
 * again on each OnAudioSettingsChanged call. In that call, stored values above 1 are first divided
 * by 10 until they are at most 1.
 */
using UnityEngine;

public class Speech : MonoBehaviour
{
    public AudioSource source;

    void Start()
    {
        source = GetComponent<AudioSource>();
        float MasterVolume = Save.instance.PlayerPrefs.GetFloat("MasterVolume", 1f);
        float SpeechVolume = Save.instance.PlayerPrefs.GetFloat("SpeechVolume", 0.5f);

        // With nothing saved, the defaults 1 and 0.5 give 0.5.
        source.volume = MasterVolume * SpeechVolume;
    }

    public void OnAudioSettingsChanged()
    {
        float MasterVolume = Save.instance.PlayerPrefs.GetFloat("MasterVolume", 1f);
        float SpeechVolume = Save.instance.PlayerPrefs.GetFloat("SpeechVolume", 0.5f);

        // Normalize so our values are clamped between 0 and 1.
        while (MasterVolume > 1)
            MasterVolume /= 10;

        while (SpeechVolume > 1)
            SpeechVolume /= 10;

        source.volume = MasterVolume * SpeechVolume;
    }


    void Update()
    {
    }
}
