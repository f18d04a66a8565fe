/*
 * Plays named clips from one list. The first clip whose name matches is used, and an unknown name
 * or an unset source plays nothing. Effects fire as one-shots on their own source, while music
 * replaces the music source's clip and loops.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the clips by name: music on one source, effects on the other.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    [SerializeField] private AudioSource music;
    [SerializeField] private AudioSource effects;
    [SerializeField] private List<AudioClip> clips = new List<AudioClip>();

    public void PlayEffect(string name)
    {
        AudioClip clip = clips.Find(x => x.name == name);
        if (clip != null && effects != null)
        {
            effects.PlayOneShot(clip);
        }
    }

    public void PlayMusic(string name)
    {
        AudioClip clip = clips.Find(x => x.name == name);
        if (clip != null && music != null)
        {
            // Replaces any playing track, which then loops until StopMusic.
            music.clip = clip;
            music.loop = true;
            music.Play();
        }
    }

    public void StopMusic()
    {
        if (music != null)
        {
            music.Stop();
        }
    }

    public void StopAllEfects()
    {
        if (effects != null)
        {
            effects.Stop();
        }
    }
}
