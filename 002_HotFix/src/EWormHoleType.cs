/// <summary>
/// How CheckExistWormHoleThisArea reads its id: type 1 takes a planet id, Move an area index.
/// </summary>
public enum EWormHoleType
{
    Move = 2,
}
