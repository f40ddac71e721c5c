using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Locale strings by key for the current language. Languages and strings come from the locales
/// file (Data/Locales.json); the first language is current until SetCurrentLocale.
/// </summary>
public class LocalizationManager : SingletonSystem<LocalizationManager>
{
    [SerializeField] private TextAsset text_locales;

    [NonSerialized] public LocaleUnitManager localeUnitManager;

    private Dictionary<string, string> currentStrings = new Dictionary<string, string>();

    public static LocalizationManager Localization
    {
        get { return Instance; }
    }

    protected override void Awake()
    {
        base.Awake();
        localeUnitManager = JsonUtility.FromJson<LocaleUnitManager>(text_locales.text);
        SetCurrentLocale(localeUnitManager.supportedCountries[0].code);
    }

    /// <summary>
    /// Codes compare without case; an unknown code keeps the current language.
    /// </summary>
    public void SetCurrentLocale(string code)
    {
        List<Locale> locales = localeUnitManager.supportedCountries;
        for (int i = 0; i < locales.Count; i++)
        {
            if (string.Equals(locales[i].code, code, StringComparison.OrdinalIgnoreCase))
            {
                currentStrings.Clear();
                for (int j = 0; j < locales[i].strings.Count; j++)
                {
                    currentStrings[locales[i].strings[j].key] = locales[i].strings[j].value;
                }
                return;
            }
        }
        Debug.LogWarning("Unknown locale " + code);
    }

    /// <summary>
    /// A key the current language lacks comes back as the key itself.
    /// </summary>
    public static string GetLocaleString(string key)
    {
        string value;
        if (key != null && Instance.currentStrings.TryGetValue(key, out value))
        {
            return value;
        }
        return key;
    }
}

/// <summary>
/// The locales file: every supported language with its strings.
/// </summary>
[Serializable]
public class LocaleUnitManager
{
    public List<Locale> supportedCountries = new List<Locale>();
}

[Serializable]
public class Locale
{
    public string code;
    public string name;
    public List<LocaleString> strings = new List<LocaleString>();
}

[Serializable]
public class LocaleString
{
    public string key;
    public string value;
}
