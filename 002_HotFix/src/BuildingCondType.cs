/// <summary>
/// What an upgrade condition of a building asks for: nothing, resources, or the player's level.
/// </summary>
public enum BuildingCondType
{
    None,
    Res,
    Player,
}
