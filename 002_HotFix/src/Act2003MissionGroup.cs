/// <summary>
/// Mission groups of activity 2003; the progress group holds each day's progress mission (value chosen).
/// </summary>
public enum Act2003MissionGroup
{
    Progress = 1,
}
