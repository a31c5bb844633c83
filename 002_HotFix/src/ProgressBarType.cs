/// <summary>
/// Progress bar kinds where None is last (5), so the zero default means Build.
/// </summary>
public enum ProgressBarType
{
    Build,
    Mat,
    Tech,
    Soldier,
    CaptEquip,
    None
}
