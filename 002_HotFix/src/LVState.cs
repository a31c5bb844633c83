/// <summary>
/// The season column of state level rows: out of season (lobby) or in season.
/// </summary>
public enum LVState
{
    Lobby = 0,
    Season = 1,
}
