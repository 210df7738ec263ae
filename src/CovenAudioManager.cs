/*
 * Plays the coven's soundscape while this object is enabled. OnEnable picks one of two coven music
 * tracks, starts every ambience source and zeroes the timers. Update then fires one-shot sounds
 * from each group whenever its timer passes a threshold. Each timer resets after playing, and a
 * random member of its group is chosen each time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CovenAudioManager : MonoBehaviour
{
    public List<AudioSource> covenAmbienceSounds = new List<AudioSource>();
    public List<AudioSource> arcaneOccurrenceSounds = new List<AudioSource>();
    public AudioSource clockTickingAmbience;
    public List<AudioSource> magicSparkleSounds = new List<AudioSource>();
    public List<AudioSource> magicalShimmerSounds = new List<AudioSource>();
    public List<AudioSource> paperShuffleSounds = new List<AudioSource>();
    public AudioSource quillAmbience;
    public float arcaneOccurrenceCounter;
    public float clockTickingCounter;
    public float magicSparkleCounter;
    public float magicalShimmerCounter;
    public float paperShuffleCounter;
    public float quillCounter;
    
    private void OnEnable()
    {
        //Music
        if (Random.Range(0, 2) == 0)
        {
            // Random.Range with integers excludes the upper bound, so the check above yields 0 or
            // 1 with equal odds.
            Music.instance.source.clip = Music.instance.game.ToList().Where(track => track.name == "Coven 1").FirstOrDefault();
        }
        else
        {
            Music.instance.source.clip = Music.instance.game.ToList().Where(track => track.name == "Coven 2").FirstOrDefault();
        }

        // Turns off the low-pass filter on the music object so the coven track plays unmuffled.
        GameObject.Find("Music").GetComponent<AudioLowPassFilter>().enabled = false;
        Music.instance.source.Play();

        //Ambience sounds
        foreach (AudioSource ambience in covenAmbienceSounds)
        {
            ambience.Play();            
        }

        arcaneOccurrenceCounter = 0;
        clockTickingCounter = 0;
        magicSparkleCounter = 0;
        magicalShimmerCounter = 0;
        paperShuffleCounter = 0;
        quillCounter = 0;
    }

    private void Update()
    {
        arcaneOccurrenceCounter += Time.deltaTime;
        clockTickingCounter += Time.deltaTime;
        magicSparkleCounter += Time.deltaTime;
        magicalShimmerCounter += Time.deltaTime;
        paperShuffleCounter += Time.deltaTime;
        quillCounter += Time.deltaTime;

        // The integer threshold is rolled again every frame, from 20 to 24 here, so the sound
        // fires on the first frame whose roll is at or below the elapsed time.
        if (arcaneOccurrenceCounter >= Random.Range(20, 25))
        {
            arcaneOccurrenceCounter = 0;
            GameAudioManager.instance.Play(arcaneOccurrenceSounds[Random.Range(0, arcaneOccurrenceSounds.Count)]);
        }

        if (clockTickingCounter >= Random.Range(30, 35))
        {
            clockTickingCounter = 0;
            GameAudioManager.instance.Play(clockTickingAmbience);
        }

        if (magicSparkleCounter >= Random.Range(8, 10))
        {
            magicSparkleCounter = 0;
            GameAudioManager.instance.Play(magicSparkleSounds[Random.Range(0, magicSparkleSounds.Count)]);
        }

        // Shimmer, and quill further down, use fixed intervals of 15 and 90 seconds instead of
        // rolled ones.
        if (magicalShimmerCounter >= 15)
        {
            magicalShimmerCounter = 0;
            GameAudioManager.instance.Play(magicalShimmerSounds[Random.Range(0, magicalShimmerSounds.Count)]);
        }

        if (paperShuffleCounter >= Random.Range(6, 8))
        {
            paperShuffleCounter = 0;
            GameAudioManager.instance.Play(paperShuffleSounds[Random.Range(0, paperShuffleSounds.Count)]);
        }

        if (quillCounter >= 90)
        {
            quillCounter = 0;
            GameAudioManager.instance.Play(quillAmbience);
        }
    }
}
