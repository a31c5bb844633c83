/// <summary>
/// Plain pair linking a tid to its day_point value.
/// </summary>
public class P_2108DayMissionPoint
{
    public int tid;
    public int day_point;
}
