/*
 * Plays a sound whenever the object is enabled, with pitch and volume drawn from serialized
 * ranges; Awake needs an AudioSource and at least one clip.
 */
using UnityEngine;

public class PooledSoundFX : MonoBehaviour
{
    [SerializeField]
    private float minPitch;

    [SerializeField]
    private float maxpitch;

    [SerializeField]
    private float minVolume;

    [SerializeField]
    private float maxVolume;

    [SerializeField]
    AudioClip[] clips;

    AudioSource audioSource;

    private void Awake() {
        audioSource = GetComponent<AudioSource>();
        audioSource.clip = clips[0];
    }

    void randomize() {
        audioSource.pitch = Random.Range(minPitch, maxpitch);
        audioSource.volume = Random.Range(minVolume, maxVolume);
        if (clips.Length > 1)
            pickRandomClip();
    }

    /// <summary>
    /// Slot 0 holds the last clip and is never drawn, so clips never repeat back to back: [A,B,C]
    /// drawing 2 plays C and leaves [C,B,A].
    /// </summary>
    void pickRandomClip() {
        int clipToUse = Random.Range(1, clips.Length);
        audioSource.clip = clips[clipToUse];
        clips[clipToUse] = clips[0];
        clips[0] = audioSource.clip;
    }

    private void OnEnable() {
        randomize();
        audioSource.Play();
    }
}
