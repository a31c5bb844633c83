/// <summary>
/// A 2112 team: waiting, out on its task, or finished.
/// </summary>
public enum Act2112TeamStatus
{
    Wait,
    Busy,
    Finish,
}
