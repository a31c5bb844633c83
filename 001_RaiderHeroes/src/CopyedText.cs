/// <summary>
/// PlayerPrefs keys of texts shown once.
/// </summary>
public static class CopyedText
{
    public const string JoinLeague_TextAlpha = "JoinLeague_TextAlpha";
}
