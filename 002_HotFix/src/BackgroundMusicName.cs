/// <summary>
/// Background music clips; the clip's asset name is the number (the city's is "2").
/// </summary>
public enum BackgroundMusicName
{
    BgLogin = 1,
    BgCity = 2,
    BgBattle = 3,
}
