/// <summary>
/// Names the team ids that fleets use and classifies them. Player fleets are 1 to 3 plus the 1001,
/// 2001 and 3001 triples. Mine defense fleets are -11 to -16, the shield fleet is -21, and 0 means
/// idle. The predicates compare raw ids, so they need no other state.
/// </summary>
public static class FleetIds
{
    public const int Idle = 0; //空闲状态

    // user fleet
    public const int F1 = 1;
    public const int F2 = 2;
    public const int F3 = 3;

    // moon user fleet
    public const int F1001 = 1001;
    public const int F1002 = 1002;
    public const int F1003 = 1003;

    public const int F2001 = 2001;
    public const int F2002 = 2002;
    public const int F2003 = 2003;

    public const int F3001 = 3001;
    public const int F3002 = 3002;
    public const int F3003 = 3003;

    // defense ship of mining area
    public const int Mine1 = -11;
    public const int Mine2 = -12;
    public const int Mine3 = -13;
    public const int Mine4 = -14;
    public const int Mine5 = -15;
    public const int Mine6 = -16;

    public const int Shield1 = -21;

    // 修理队
    public const int Dock = -2;

    //make a copy
    public const int ContendCopyFleet = 999;

    public static bool IsMineFleet(int teamid)
    {
        // The bounds are negative, so Mine1 (-11) is the upper end and Mine6 (-16) the lower: -13
        // passes, while -21 and -2 fail.
        return (teamid <= Mine1 && teamid >= Mine6);
    }

    public static bool IsShieldFleet(int teamid)
    {
        return teamid == Shield1;
    }

    public static bool IsIdleFleet(int teamid)
    {
        return teamid == Idle;
    }

    /// <summary>
    /// 舰队是否处于行动中
    /// </summary>
    public static bool IsActiveFleet(int teamid)
    {
        // Any non-zero id counts as active, including Dock (-2), mine ids and 999.
        return !IsIdleFleet(teamid);
    }

    public static bool IsMainForceFleet(int teamid)
    {
        // 4 and 1004 fall between the triples and return false. ContendCopyFleet (999) is not a
        // main force.
        return (teamid >= F1 && teamid <= F3)
            || (teamid >= F1001 && teamid <= F1003)
            || (teamid >= F2001 && teamid <= F2003)
            || (teamid >= F3001 && teamid <= F3003);
    }

    public static bool IsMineOrShieldFleet(int teamid)
    {
        return IsMineFleet(teamid) || IsShieldFleet(teamid);
    }
}
