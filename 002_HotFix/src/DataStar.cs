/// <summary>
/// Rebel stage signs: STAR_FIVE marks a stage that starts no constellation (value chosen: the config gives none).
/// </summary>
public static class DataStar
{
    public const string STAR_FIVE = "STAR_FIVE";
}
