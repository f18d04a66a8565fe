/*
 * Static helpers that write the exposed AudioMixer parameters named Master, Music and Effects.
 * Mute sets Master to -80 dB. Unmuting clears that override, so the mixer's snapshot value applies
 * again.
 */
using UnityEngine;
using UnityEngine.Audio;

public static class AudioMixerManager
{
    public static void SetVolumeMaster(AudioMixer mixer, float value)
    {
        mixer.SetFloat("Master", value);
    }
    
    public static void SetVolumeMusic(AudioMixer mixer, float value)
    {
        mixer.SetFloat("Music", value);
    }
    
    public static void SetVolumeSfx(AudioMixer mixer, float value)
    {
        mixer.SetFloat("Effects", value);
    }

    public static void ResetMasterVolume(AudioMixer mixer)
    {
        mixer.ClearFloat("Master");
    }

    public static void Mute(AudioMixer mixer, bool mute)
    {
        if (mute)
        {
            SetVolumeMaster(mixer, -80);
        }

        else
        {
            ResetMasterVolume(mixer);
        }
    }
}
