/// <summary>
/// 星球争夺队伍的 b_status: 0 free, 1 moving, 3 to 5 are the map fleet states; 2 is the team
/// defending the planet.
/// </summary>
public enum BelongType
{
    DefendTeam = 2, //防守队伍
}
