/// <summary>
/// Builds server request addresses by formatting an id into a static path pattern and putting the
/// instance's _server base in front of it; instance is a shared builder that is ready to use.
/// </summary>
public class URLBuilder
{
    public static string ipInfo = "https://ipinfo.io/country";
    public static string ipInfo2 = "http://countrylookup.example/countrycode?lang={0}";
    public static string getUserPattern = string.Empty;
    public static string createUserPattern = string.Empty;

    public string _server = string.Empty;

    public static URLBuilder instance = new URLBuilder();

    public URLBuilder()
    {
    }

    public string getUser(string id)
    {
        // Example: with _server "a/" and pattern "u/{0}", getUser("7") gives "a/u/7".
        string url = string.Format(getUserPattern, id);
        return string.Format("{0}{1}", _server, url);
    }

    public string createUser()
    {
        // Formatted with no arguments, so a placeholder such as {0} in createUserPattern would
        // throw FormatException.
        string url = string.Format(createUserPattern);
        return string.Format("{0}{1}", _server, url);
    }
}
