/// <summary>
/// Three fixed icon-name strings, referenced as constants instead of repeated literals.
/// </summary>
public class SpeedUpIconName
{
    public const string GoldIcon = "GoldIcon";
    public const string FreeSpeedUp = "FreeSpeedUpIcon";
    public const string Soldier = "SoldierIcon";
}
