/// <summary>
/// Holds shared string constants: the login type labels and the PlayerPrefs key names that
/// LoginSystem uses to store the account id, old id, login info JSON, login type and country code.
/// </summary>
public struct Constants
{
    public struct LoginType
    {
        public static string FACEBOOK_TYPE_KEY = "Facebook";
        public static string GOOGLE_TYPE_KEY = "Google+";
        public static string GUEST_TYPE_KEY = "Guest";
    }

    public struct LoginData
    {
        /// <summary>
        /// LoginSystem uses this as the whole key, trailing underscore included.
        /// </summary>
        public static string ACCOUNT_ID_SAVE = "ACCOUNT_ID_SAVE_";
        public static string ACCOUNT_OLD_ID_SAVE = "ACCOUNT_OLD_ID_SAVE_";
        public static string ACCOUNT_LOGIN_INFO = "ACCOUNT_LOGIN_INFO";
        public static string ACCOUNT_LOGIN_TYPE = "ACCOUNT_LOGIN_TYPE";
        public static string ACCOUNT_COUNTRY_CODE = "ACCOUNT_COUNTRY_CODE";
    }
}
