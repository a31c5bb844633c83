/// <summary>
/// Report ids kept as plain int constants numbered 10001 to 10012. Being constants rather than an
/// enum, any int can be passed where one is expected, and each value is copied into the code that
/// uses it.
/// </summary>
public static class ReportType
{
    /// <summary>
    /// 科研完成
    /// </summary>
    public const int ResearchComplete = 10001;
    public const int UpgradeComplete = 10002;
    public const int FleetLaunched = 10003;
    public const int FleetDocked = 10004;
    public const int ActiveTeleport = 10005;
    public const int ReachDestination = 10006;

    public const int ActiveTeleportBeacon = 10007;

    public const int Warning_EnemyAttack = 10008; //敌军来袭
    
    public const int ForEmpire = 10009;
    public const int ForFederation = 10010;
    public const int ForRepublic = 10011;
    public const int TargetDefeated = 10012;
}
