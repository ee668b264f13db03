/*
 * Plays clip n of each of its two track lists on Menu's two music sources at the same time, or
 * stops both; both lists need an entry at index n.
 */
using UnityEngine;

// Starts and stops the two music layers.
public class Music_Switcher : MonoBehaviour
{
    public static Music_Switcher instance;
    public AudioClip[] tracks_a, tracks_b;

    void Awake()
    {
        instance = this;
    }

    public void _Set_Music(int n)
    {
        Menu m = Menu.instance;
        m.music_audio_a.clip = tracks_a[n];
        m.music_audio_b.clip = tracks_b[n];
        m.music_audio_a.Play();
        m.music_audio_b.Play();
    }

    public void _Stop_Music()
    {
        Menu.instance.music_audio_a.Stop();
        Menu.instance.music_audio_b.Stop();
    }
}
