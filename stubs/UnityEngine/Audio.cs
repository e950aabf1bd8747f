// Stand-in for the Unity engine: AudioSource, AudioClip and UnityEngine.Audio.AudioMixer as plain data; nothing is heard. Playback follows Time.unscaledTime (audio ignores the time scale) at the source's pitch.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        AudioClip() { }
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return (float)samples / frequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        [SerializeField] float m_Volume = 1;
        [SerializeField] float m_Pitch = 1;
        bool playing, paused;
        double position, stamp;

        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { Advance(); m_Pitch = value; } }
        public bool isPlaying { get { Advance(); return playing && !paused; } }

        // Brings the position up to now: a clip that is not looped ends after its length, and a
        // source that was disabled or deactivated has stopped.
        void Advance()
        {
            double now = Time.unscaledTime;
            if (playing && !(enabled && gameObject.activeInHierarchy)) Stop();
            if (playing && !paused)
            {
                position += (now - stamp) * Math.Abs(m_Pitch);
                float length = clip != null ? clip.length : 0;
                if (position >= length)
                {
                    if (loop && length > 0) position %= length;
                    else { playing = false; position = 0; }
                }
            }
            stamp = now;
        }

        bool Usable()
        {
            if (enabled && gameObject.activeInHierarchy) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        public void Play()
        {
            Advance();
            if (clip == null || !Usable()) return;
            if (playing && !paused) position = 0;  // restarts; a paused source resumes
            playing = true; paused = false;
        }

        public void Pause() { Advance(); if (playing) paused = true; }
        public void UnPause() { Advance(); paused = false; }
        public void Stop() { playing = paused = false; position = 0; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }
}
