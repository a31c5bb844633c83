/// <summary>
/// The states of a season; 0 (no state) is shown with the pirates' name.
/// </summary>
public enum SeasonState
{
    Pirate = 1, // 海盗
    Galaxy = 2, // 帝国
    Federation = 3, // 联邦
    Republic = 4, // 共和国
}
