// Stand-ins for audio, video, animation and particles: they keep their state (playing, volume, clip,
// animation flags) and make no sound or picture.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = (float)lengthSamples / Math.Max(1, frequency) };
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_Mute;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] Audio.AudioMixerGroup m_OutputAudioMixerGroup;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool mute { get => m_Mute; set => m_Mute = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get => m_OutputAudioMixerGroup; set => m_OutputAudioMixerGroup = value; }
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public float time { get; set; }
        public bool isPlaying { get; private set; }
        public int timesPlayed { get; private set; }

        public void Play()
        {
            isPlaying = true;
            timesPlayed++;
        }

        /// <summary>
        /// The delay is ignored and the source starts at once, while Unity starts playback only
        /// after the delay; PlayDelayed does the same.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        /// <summary>
        /// Only the counter changes, and isPlaying is left as it was. Unity's AudioSource has no
        /// timesPlayed member.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => timesPlayed++;
        public void PlayOneShot(AudioClip clip, float volumeScale) => timesPlayed++;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = true;
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class AudioLowPassFilter : Behaviour
    {
        [SerializeField] float m_CutoffFrequency = 5000f;
        public float cutoffFrequency { get => m_CutoffFrequency; set => m_CutoffFrequency = value; }
        public float lowpassResonanceQ { get; set; } = 1f;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }
        public string lastPlayed { get; private set; }
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters.Remove(name);
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void Play(string stateName) => lastPlayed = stateName;
        public void Play(string stateName, int layer) => lastPlayed = stateName;
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class ParticleSystem : Component
    {
        [SerializeField] float m_EmissionRate = 10f;
        public float emissionRate { get => m_EmissionRate; set => m_EmissionRate = value; }
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Play(bool withChildren) => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Stop(bool withChildren) => isPlaying = false;
        public void Clear() { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Any name is stored and true is returned, while Unity returns false for a parameter the
        /// mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object { }

    public class VideoPlayer : Behaviour
    {
        [SerializeField] VideoClip m_Clip;
        public VideoClip clip { get => m_Clip; set => m_Clip = value; }
        public bool isPlaying { get; private set; }
        public bool isLooping { get; set; }
        public RenderTexture targetTexture { get; set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void Prepare() { }
    }
}

namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is ignored, and no texture memory is allocated for Release to free.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
        public void Release() { }
    }
}
