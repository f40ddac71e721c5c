using System;

/// <summary>
/// Login details LoginSystem keeps in PlayerPrefs as JSON; an empty type marks an old account.
/// </summary>
[Serializable]
public class AccountInfo
{
    public string type;
}
