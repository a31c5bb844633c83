/// <summary>
/// PlayerPrefs keys of the files loaded before login.
/// </summary>
public static class LoadKeys
{
    /// <summary>
    /// The number of the downloaded login background.
    /// </summary>
    public const string LOGIN_BG = "LOGIN_BG";
}
