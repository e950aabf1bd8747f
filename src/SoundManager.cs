using System.Collections.Generic;
using UnityEngine;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// Music and sound effects. A sound effect is a pooled prefab named after the sound; its
    /// PooledSoundFX plays it when spawned, and it goes back to the pool once it has played.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        static SoundManager instance;

        [SerializeField] AudioSource musicSource;
        [SerializeField] AudioClip[] songs;
        [SerializeField] GameObject[] soundPrefabs;

        // Spawned sounds still playing, with the name they were played by.
        readonly Dictionary<AudioSource, string> playing = new Dictionary<AudioSource, string>();
        float musicVolume;
        Tween musicTween;

        void Awake()
        {
            instance = this;
            musicVolume = musicSource.volume;
            // GameManager sets the music's pitch every frame, so it must be awake before this.
            GameManager.MusicAS = musicSource;
        }

        void Update()
        {
            foreach (AudioSource source in new List<AudioSource>(playing.Keys))
            {
                if (!source.isPlaying)
                    DeSpawn(source);
            }
        }

        /// <summary>
        /// Plays the sound, cutting the same sound if it is still playing.
        /// </summary>
        public static void PlaySfx(string sfxName)
        {
            instance.Play(sfxName, true);
        }

        /// <summary>
        /// Plays the sound over any that is still playing.
        /// </summary>
        public static void PlaySfxUncut(string sfxName)
        {
            instance.Play(sfxName, false);
        }

        void Play(string sfxName, bool cut)
        {
            GameObject prefab = System.Array.Find(soundPrefabs, p => p.name == sfxName);
            if (cut)
            {
                foreach (KeyValuePair<AudioSource, string> pair in new List<KeyValuePair<AudioSource, string>>(playing))
                {
                    if (pair.Value == sfxName)
                        DeSpawn(pair.Key);
                }
            }
            GameObject sfx = PoolsManager.instance.Spawn(prefab, transform.position, Quaternion.identity);
            if (sfx)
                playing[sfx.GetComponent<AudioSource>()] = sfxName;
        }

        void DeSpawn(AudioSource source)
        {
            playing.Remove(source);
            if (source && source.gameObject.activeSelf)
                PoolsManager.instance.DeSpawn(source.gameObject);
        }

        public static void PlayMusic(int index)
        {
            instance.StopFade();
            instance.musicSource.clip = instance.songs[index];
            instance.musicSource.Play();
        }

        public static int SongsCount()
        {
            return instance.songs.Length;
        }

        /// <summary>
        /// Fades the music out over fadeTime (unscaled, so it works at time scale 0), then pauses it.
        /// </summary>
        public static void PauseMusic(float fadeTime)
        {
            AudioSource music = instance.musicSource;
            instance.StopFade();
            instance.musicTween = SimpleTweener.AddTween(() => music.volume, x => music.volume = x, 0f, fadeTime)
                .OnCompleted(music.Pause);
        }

        public static void UnpauseMusic()
        {
            instance.StopFade();
            instance.musicSource.UnPause();
        }

        // Cancels a pause fade and puts the volume back.
        void StopFade()
        {
            if (musicTween != null)
                SimpleTweener.RemoveTween(musicTween);
            musicTween = null;
            musicSource.volume = musicVolume;
        }
    }
}
