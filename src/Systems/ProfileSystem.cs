using System.Collections;
using UnityEngine;

/// <summary>
/// Loads the profile from PlayerPrefs (a new one when none is saved), saves it back, and once
/// started refills energy while the game runs.
/// </summary>
public class ProfileSystem : SingletonSystem<ProfileSystem>
{
    private const string PROFILE_SAVE = "PROFILE_SAVE";
    private const float ENERGY_CHECK_SEC = 1;

    private Profile profile;

    public Profile Profile
    {
        get { return profile; }
    }

    protected override void Awake()
    {
        base.Awake();
        string json = PlayerPrefs.GetString(PROFILE_SAVE, string.Empty);
        profile = string.IsNullOrEmpty(json) ? new Profile() : JsonUtility.FromJson<Profile>(json);
    }

    /// <summary>
    /// Needs DataCenter set, since ProfileFunction fills in a new profile's first match from the
    /// league data.
    /// </summary>
    public override void StartSystem()
    {
        StartCoroutine(CheckEnergy());
    }

    public void SaveLocalProfile()
    {
        PlayerPrefs.SetString(PROFILE_SAVE, JsonUtility.ToJson(profile));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Uses its own ProfileFunction, so the shared one that callers hold between Set and Done is
    /// never switched under them.
    /// </summary>
    private IEnumerator CheckEnergy()
    {
        ProfileFunction pf = new ProfileFunction();
        while (true)
        {
            pf.Set(profile);
            if (pf.CheckEnergyTick())
            {
                SaveLocalProfile();
                Profile.OnProfileChanged?.Invoke();
            }
            yield return new WaitForSecondsRealtime(ENERGY_CHECK_SEC);
        }
    }
}
