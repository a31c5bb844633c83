/// <summary>
/// The two box groups of activity 2060, by the config's type column.
/// </summary>
public enum Act_GiftsType
{
    CelebrationGift = 0,
    CarnivalGift = 1,
}
