/// <summary>
/// Last argument of doAtkCastle.
/// </summary>
public enum IsBlitzCheck
{
    No = 1, // the value WorldWar.DoAtkCastle sends for a plain attack
}
