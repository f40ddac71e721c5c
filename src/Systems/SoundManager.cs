/*
 * Turns fixed clip names into clips from the serialized array and hands them to the two static
 * SoundSystem channels: background names go to the looping channel, effect names to the one-shot
 * channel. Awake builds both channels, so it has to run before any Play method is called. Every
 * public method reaches GetClip, either through PlayBG or through PlaySFXCustom. GetClip searches
 * the array by name on each call, so a renamed asset breaks its method without any compile error.
 */
using UnityEngine;

/// <summary>
/// Plays the game's music and effects by clip name through the two SoundSystem channels.
/// </summary>
public class SoundManager : SingletonSystem<SoundManager>
{
    [SerializeField] private AudioSource source_bg;
    [SerializeField] private AudioSource source_sfx;
    /// <summary>
    /// Every clip the game plays, found by its name.
    /// </summary>
    [SerializeField] private AudioClip[] clips;

    protected override void Awake()
    {
        base.Awake();
        SoundSystem.soundBGs = new SoundSystem(source_bg);
        SoundSystem.soundEffects = new SoundSystem(source_sfx);
    }

    #region Background
    public void PlayBG_MainMenu()
    {
        PlayBG("bg_main_menu");
    }

    public void PlayBG_Ingame()
    {
        PlayBG("bg_ingame");
    }

    private void PlayBG(string clipName)
    {
        AudioClip clip = GetClip(clipName);
        if (clip != null)
        {
            // PlayLoop puts the new clip on the channel, so the previous music stops. Asking for
            // the same name again also restarts the music from its beginning.
            SoundSystem.soundBGs.PlayLoop(clip);
        }
    }
    #endregion

    #region Effects
    public void PlaySFX_Shoot()
    {
        PlaySFXCustom("sfx_shoot");
    }

    public void PlaySFX_BallFly()
    {
        PlaySFXCustom("sfx_ball_fly");
    }

    public void PlaySFX_EarnScore()
    {
        PlaySFXCustom("sfx_earn_score");
    }

    public void PlaySFX_MissScore()
    {
        PlaySFXCustom("sfx_miss_score");
    }

    public void PlaySFX_EndMatch()
    {
        PlaySFXCustom("sfx_end_match");
    }

    public void PlaySFX_StartPenaltyMode()
    {
        PlaySFXCustom("sfx_start_penalty");
    }

    public void PlaySFX_TurnPenaltyMode()
    {
        PlaySFXCustom("sfx_turn_penalty");
    }

    public void PlaySFX_BombExplode()
    {
        PlaySFXCustom("sfx_bomb_explode");
    }

    public void PlaySFX_Blizzard()
    {
        PlaySFXCustom("sfx_blizzard");
    }

    public void PlaySFX_Torch()
    {
        PlaySFXCustom("sfx_torch");
    }

    public void PlaySFX_HoaSheep()
    {
        PlaySFXCustom("sfx_hoa_sheep");
    }

    /// <summary>
    /// An unknown name plays nothing and is logged.
    /// </summary>
    public void PlaySFXCustom(string clipName)
    {
        AudioClip clip = GetClip(clipName);
        if (clip != null)
        {
            SoundSystem.soundEffects.PlayOnce(clip);
        }
    }
    #endregion

    private AudioClip GetClip(string clipName)
    {
        // This is a linear search on every call that compares asset names exactly, including case.
        // When two clips share a name, the one earlier in the array always wins.
        for (int i = 0; i < clips.Length; i++)
        {
            if (clips[i].name.Equals(clipName))
            {
                return clips[i];
            }
        }
        Debug.LogWarning("No sound clip " + clipName);
        return null;
    }
}
