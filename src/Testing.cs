/*
 * Static helpers that read and save the profile through the ProfileSystem singleton. They also
 * build one settings object with audio and music enabled on first request and reuse it afterwards.
 */
using UnityEngine;

public class Testing
{
    private static GameSystem_Settings settings;

    public static Profile GetProfile()
    {
        return SingletonSystem<ProfileSystem>.Instance.Profile;
    }

    public static GameSystem_Settings GetSettings()
    {
        if (settings == null)
        {
            settings = new GameSystem_Settings();
            settings.enableAudio = true;
            settings.enableMusic = true;
        }
        return settings;
    }

    public static void SaveProfile()
    {
        SingletonSystem<ProfileSystem>.Instance.SaveLocalProfile();
    }
}
