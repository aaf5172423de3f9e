// Stand-in for UnityEngine.AudioSource, AudioClip and AudioListener: nothing is heard; Play marks
// the source playing until Stop, or until its clip's length has passed (when the clip has a length
// and does not loop); playOnAwake plays on Awake; PlayClipAtPoint plays on a new object that goes
// when the clip has played (a blank clip's stays, as it plays until stopped).
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; } = 44100;
        /// <summary>Seconds (0 for a blank clip, which then plays until stopped).</summary>
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
    }

    public class AudioSource : Behaviour
    {
        float startedAt = -1f;
        bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool bypassEffects { get; set; }

        public bool isPlaying
        {
            get
            {
                if (!playing) return false;
                if (loop || clip == null || clip.length <= 0f) return true;
                if (Time.time - startedAt < clip.length / Math.Max(0.01f, Math.Abs(pitch))) return true;
                playing = false;
                return false;
            }
        }

        public void Play() { playing = true; startedAt = Time.time; }
        public void Stop() => playing = false;

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            if (clip != null && clip.length > 0f) Destroy(go, clip.length);
        }

        internal override void EngineAwake() { if (playOnAwake && clip != null && enabled) Play(); }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        internal static readonly AudioMixer Default = new AudioMixer { name = "Mixer" };

        /// <summary>The snapshot last transitioned to.</summary>
        public AudioMixerSnapshot activeSnapshot { get; internal set; }
    }

    /// <summary>A snapshot made without a mixer belongs to a shared default one.</summary>
    public class AudioMixerSnapshot : Object
    {
        AudioMixer mixer;
        public AudioMixer audioMixer { get => mixer ?? AudioMixer.Default; set => mixer = value; }
        public void TransitionTo(float timeToReach) => audioMixer.activeSnapshot = this;
    }
}
