using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The player's country code: the one LoginSystem saved, or else asked once from the country
/// service at URLBuilder.ipInfo and saved.
/// </summary>
[Serializable]
public class Login
{
    [NonSerialized] public string _countrycode;

    /// <summary>
    /// Raised with the code when the lookup answers; not raised for a code already saved.
    /// </summary>
    public event Action<string> OnGetUserCountryCode;

    public bool HasCountryCode
    {
        get { return !string.IsNullOrEmpty(_countrycode); }
    }

    public void Startup(LoginSystem loginSystem)
    {
        _countrycode = loginSystem.getCountryCode();
        if (!HasCountryCode)
        {
            loginSystem.StartCoroutine(GetUserCountryCode(loginSystem));
        }
    }

    private IEnumerator GetUserCountryCode(LoginSystem loginSystem)
    {
        using (WWW w = new WWW(URLBuilder.ipInfo))
        {
            yield return w;
            if (!string.IsNullOrEmpty(w.error))
            {
                Debug.LogWarning("Country lookup failed: " + w.error);
                yield break;
            }
            // The service answers the code as plain text with a line break, e.g. "VN\n".
            string code = w.text.Trim();
            _countrycode = code;
            loginSystem.setCountryCode(code);
            OnGetUserCountryCode?.Invoke(code);
        }
    }
}
