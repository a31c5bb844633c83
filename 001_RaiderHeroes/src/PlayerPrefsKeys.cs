/// <summary>
/// String constant kept in one place so every user spells the key alike.
/// </summary>
public static class PlayerPrefsKeys
{
    public const string LastExitTimeKeyStr = "LastExitTime";
}
