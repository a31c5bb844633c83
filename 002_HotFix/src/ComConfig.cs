/// <summary>
/// Common config values.
/// </summary>
public class ComConfig
{
    /// <summary>
    /// Commander equipment quality, 1 to 5; Golden is the top.
    /// </summary>
    public enum EquipQuaType
    {
        Purple = 1,
        Red = 2,
        Orange = 3,
        DarkGold = 4,
        Golden = 5,
    }
}
