/// <summary>
/// P_SeasonInfo.season_mode: a season is running when it is Active.
/// </summary>
public enum SeasonMode
{
    Active = 1,
}
