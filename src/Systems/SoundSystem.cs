using UnityEngine;

/// <summary>
/// One sound channel over an AudioSource: soundBGs loops the background music, soundEffects plays
/// effects over each other. SoundManager sets both in its Awake.
/// </summary>
public class SoundSystem
{
    public static SoundSystem soundBGs;
    public static SoundSystem soundEffects;

    private AudioSource source;

    public SoundSystem(AudioSource source)
    {
        this.source = source;
    }

    /// <summary>
    /// Replaces what the channel plays and loops it.
    /// </summary>
    public void PlayLoop(AudioClip clip)
    {
        source.clip = clip;
        source.loop = true;
        source.Play();
    }

    public void PlayOnce(AudioClip clip)
    {
        source.PlayOneShot(clip);
    }

    public void Stop()
    {
        source.Stop();
    }

    public void Mute()
    {
        source.mute = true;
    }

    public void Unmute()
    {
        source.mute = false;
    }
}
