using UnityEngine;

public class SFXEqualizer : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Scales the inspector volume once, at Start. Example: 0.8 × master 0.5 × effects 1 = 0.4.
        // Later setting changes don't reach this source.
        GetComponent<AudioSource>().volume *= GameAudioManager.instance.MasterVolumeValue * GameAudioManager.instance.SoundEffectsValue;
    }
}
