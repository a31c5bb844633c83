/// <summary>
/// Mail template ids the client tells apart (value chosen: no config names it).
/// </summary>
public enum EmailTemplate
{
    EmailTransMissionCompleted = 1,
}
