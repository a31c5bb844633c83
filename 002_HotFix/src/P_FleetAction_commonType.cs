/// <summary>
/// Lowercase fleet action categories, numbered battle 0, group 1, player 2, res 3.
/// </summary>
public enum P_FleetAction_commonType
{
    battle,
    group,
    player,
    res
}
