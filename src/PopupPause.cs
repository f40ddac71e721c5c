/*
 * Pause menu with music and sound toggles and buttons to resume, retry or quit. OnInit subscribes
 * to both toggles, and OnPostOpen loads the current settings object. After that, each toggle
 * writes its new value into that object and mutes or unmutes the matching sound group. Retry and
 * quit reset Time.timeScale to 1 before leaving, while resume hands control back to the gameplay
 * panel.
 */
using UnityEngine;

public class PopupPause : UIPopup
{
    [SerializeField] private PopupPause_ToggleSetting setting_music;
    [SerializeField] private PopupPause_ToggleSetting setting_audio;
    private GameSystem_Settings settings;


    protected override void OnInit()
    {
        setting_music.onToggled += Setting_music_onToggled;
        setting_audio.onToggled += Setting_audio_onToggled;
    }

    public override void OnPostOpen()
    {
        ShowSettings(Testing.GetSettings());
    }

    public override void OnPreClose()
    {
    }

    private void Setting_audio_onToggled(bool obj)
    {
        // This writes straight into the settings object given to ShowSettings, so anything else
        // holding that object sees the change.
        settings.enableAudio = obj;
        if (obj)
        {
            SoundSystem.soundEffects.Unmute();
        }
        else
        {
            SoundSystem.soundEffects.Mute();
        }
    }

    private void Setting_music_onToggled(bool obj)
    {
        settings.enableMusic = obj;
        if (obj)
        {
            SoundSystem.soundBGs.Unmute();
        }
        else
        {
            SoundSystem.soundBGs.Mute();
        }
    }

    public void ShowMusicSetting(bool enable)
    {
        setting_music.SetToggle(enable);
    }

    public void ShowAudioSetting(bool enable)
    {
        setting_audio.SetToggle(enable);
    }

    public void ShowSettings(GameSystem_Settings settings)
    {
        this.settings = settings;
        // SetToggle only sets state and visuals without raising onToggled, so showing the settings
        // does not mute or unmute anything.
        setting_music.SetToggle(settings.enableMusic);
        setting_audio.SetToggle(settings.enableAudio);
    }

    public void BackToMainScene()
    {
        // Normal time is restored before leaving the paused game.
        Time.timeScale = 1;
        Close();
        UISystem.OpenPanel<PanelGameplay>().Quit();
    }

    public void RetryPlay()
    {
        Time.timeScale = 1;
        Close();
        UISystem.GetPanel<PanelGameplay>().Replay();
    }

    public void ResumePlay()
    {
        Close();
        UISystem.GetPanel<PanelGameplay>().ResumeGame();
    }
}
