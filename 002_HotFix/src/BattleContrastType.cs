/// <summary>
/// What a battle contrast row compares: damage dealt or kills.
/// </summary>
public enum BattleContrastType
{
    Damage,
    Kill,
}
