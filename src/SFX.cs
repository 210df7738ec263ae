/*
 * Scales a set of sound effect sources by the master and sound effect volume settings. Start
 * records each source's inspector volume and applies the settings. It can also randomize pitch and
 * stereo pan, and it mutes the sources when disableForAutismFilter and the AutismFilter preference
 * are both set. OnAudioSettingsChanged applies the settings again to the recorded volumes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class SFX : MonoBehaviour
{
    public AudioSource[] sources;
    public float[] sourceDefaultVolumes;

    public bool randomizePitch;
    public float minPitch = .9f;
    public float maxPitch = 1.2f;

    public bool randomizeStereoPan;
    public float minPan = -.55f;
    public float maxPan = .55f;

    public bool disableForAutismFilter;

    void Start()
    {
        // Zero limits are treated as unset and replaced by the defaults 0.9 and 1.2.
        if(minPitch == 0)
            minPitch = 0.9f;
        if(maxPitch == 0)
            maxPitch = 1.2f;

        // Sizes the array to match sources; Array.Resize creates the array when it is null.
        Array.Resize(ref sourceDefaultVolumes, sources.Length);

        float MasterVolume = Save.instance.PlayerPrefs.GetFloat("MasterVolume", 1f);
        float SFXVolume = Save.instance.PlayerPrefs.GetFloat("SoundEffects", 0.5f);

        int autismFilter = Save.instance.PlayerPrefs.GetInt("AutismFilter", 0);

        int i = 0;

        // Set our sound sources to the desired setting.
        foreach (AudioSource asource in sources)
        {
            sourceDefaultVolumes[i] = asource.volume;
            // Example: master 1, effects 0.5 and inspector volume 0.8 give 0.4.
            asource.volume = MasterVolume * SFXVolume * asource.volume;


            if(randomizePitch)
                asource.pitch = UnityEngine.Random.Range(minPitch, maxPitch);
            if(randomizeStereoPan)
                asource.panStereo = UnityEngine.Random.Range(minPan, maxPan);

            if(disableForAutismFilter && autismFilter == 1)
                asource.volume = 0;
            
            i = i + 1;
        }
    }

    public void OnAudioSettingsChanged()
    {
        float MasterVolume = Save.instance.PlayerPrefs.GetFloat("MasterVolume", 1f);
        float SFXVolume = Save.instance.PlayerPrefs.GetFloat("SoundEffects", 0.5f);

        // In the scene with build index 1, the raw values, before the scaling below, are also
        // passed to GameAudioManager.
        if(SceneManager.GetActiveScene().buildIndex == 1)
        {
            GameAudioManager.instance.MasterVolumeValue = MasterVolume;
            GameAudioManager.instance.SoundEffectsValue = SFXVolume;
        }

        // Normalize so our values are clamped between 0 and 1.
        while (MasterVolume > 1)
            MasterVolume /= 10;

        while (SFXVolume > 1)
            SFXVolume /= 10;

        int i = 0;

        // Set our sound sources to the desired setting.
        foreach (AudioSource asource in sources)
        {

            // Sources beyond the recorded volumes are left unchanged.
            if(i < sourceDefaultVolumes.Length)
                asource.volume = MasterVolume * SFXVolume * sourceDefaultVolumes[i];
            
            i = i + 1;
        }
    }


    void Update()
    {
    }
}
