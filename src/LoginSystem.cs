/*
 * Keeps login state in PlayerPrefs: the current and previous account ids, the login type, the
 * country code and the account info serialized as JSON. StartSystem passes this object to the
 * login component, which then reads and writes through these methods. LoadAccountInfo reads the
 * saved JSON back into the AccountInfo property. SaveAccountLogin writes the object it is given,
 * not that property.
 */
using UnityEngine;

public class LoginSystem : SingletonSystem<LoginSystem>
{
    public Login login;
    AccountInfo accountInfo;
    public override void StartSystem()
    {
        Debug.LogError("Start login system");
        // Passes itself so the login component can reach the storage methods below.
        login.Startup(this);
    }

    public AccountInfo AccountInfo
    {
        get
        {
            return accountInfo;
        }
        set
        {
            accountInfo = value;
        }
    }

    public void SaveOldId(string id)
    {
        PlayerPrefs.SetString(Constants.LoginData.ACCOUNT_OLD_ID_SAVE, id);
        // Each setter calls Save so the value is written to disk right away instead of when the
        // application quits.
        PlayerPrefs.Save();
    }

    public string getOldId()
    {
        return PlayerPrefs.GetString(Constants.LoginData.ACCOUNT_OLD_ID_SAVE);
    }

    public void SaveId(string id)
    {
        PlayerPrefs.SetString(Constants.LoginData.ACCOUNT_ID_SAVE, id);
        PlayerPrefs.Save();
    }

    public string getCountryCode()
    {
        return PlayerPrefs.GetString(Constants.LoginData.ACCOUNT_COUNTRY_CODE);
    }

    public void setCountryCode(string code)
    {
        PlayerPrefs.SetString(Constants.LoginData.ACCOUNT_COUNTRY_CODE, code);
        PlayerPrefs.Save();
    }

    public string getId()
    {
        return PlayerPrefs.GetString(Constants.LoginData.ACCOUNT_ID_SAVE);
    }

    public void LoadAccountInfo()
    {
        // A missing key yields string.Empty, which goes straight to FromJson.
        LoadAccountLogin(PlayerPrefs.GetString(Constants.LoginData.ACCOUNT_LOGIN_INFO, string.Empty));
    }

    public void SaveAccountLogin(AccountInfo _accountInfo)
    {
        PlayerPrefs.SetString(Constants.LoginData.ACCOUNT_LOGIN_INFO, JsonUtility.ToJson(_accountInfo));
        PlayerPrefs.Save();
    }

    public void LoadAccountLogin(string json)
    {
        // Replaces the stored field with a new object parsed from the JSON.
        accountInfo = JsonUtility.FromJson<AccountInfo>(json);
    }

    public bool isOldUser(AccountInfo _accountInfo)
    {
        // Returns true when the account's type is null or empty.
        return string.IsNullOrEmpty(_accountInfo.type);
    }

    public void SaveLoginType(string type)
    {
        PlayerPrefs.SetString(Constants.LoginData.ACCOUNT_LOGIN_TYPE, type);
        PlayerPrefs.Save();
    }

    public string GetLoginType()
    {
        return PlayerPrefs.GetString(Constants.LoginData.ACCOUNT_LOGIN_TYPE);
    }
}
