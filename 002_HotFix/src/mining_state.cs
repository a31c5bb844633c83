/// <summary>
/// Mining state of a dead star (prison_status): being mined or not (value chosen).
/// </summary>
public enum mining_state
{
    star_be_mining = 1,
}
