/*
 * Plays every effect and the click through one AudioSource, skipping all of them while the
 * PlayerPrefs key audio reads 0.
 */
using UnityEngine;

// Plays sound effects and the button click unless sound is switched off.
public class Audio_Manager : MonoBehaviour
{
    public static Audio_Manager instance;
    public AudioSource source;
    public AudioClip[] clips;
    public AudioClip click;

    void Awake()
    {
        instance = this;
    }

    public bool isMuted()
    {
        // An unset key reads 0, so sound stays muted until Switch first stores 1.
        return PlayerPrefs.GetInt("audio") == 0;
    }

    public void Switch()
    {
        PlayerPrefs.SetInt("audio", isMuted() ? 1 : 0);
    }

    public void _Play(int clip, float volume)
    {
        _Play(clip, volume, 1);
    }

    public void _Play(int clip, float volume, float pitch)
    {
        Play(clips[clip], volume, pitch);
    }

    public void _Play_UI(float volume)
    {
        Play(click, volume, 1);
    }

    void Play(AudioClip clip, float volume, float pitch)
    {
        if (isMuted()) return;
        // Each call replaces the source's clip, so a new sound cuts off the one playing.
        source.clip = clip;
        source.volume = volume;
        source.pitch = pitch;
        source.Play();
    }
}
