/// <summary>
/// How a captain skill slot shows: empty, a preview of the next skill, locked or unlocked.
/// </summary>
public enum CaptainSkillStatus
{
    None,
    Preview,
    Lock,
    Unlock,
}
