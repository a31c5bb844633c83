/// <summary>
/// Prop kinds numbered 0 to 6, with Building as the zero default.
/// </summary>
public enum PropType
{
    Building,
    Protection,
    BaseMigration,
    BaseMoveToStellar,
    FleetRecall,
    FleetTransition,
    ActAF,//活动航海币单独列出方便获取
}
