/// <summary>
/// State of a 2112 repair team, as the server sends it (values in the order the dialog handles them).
/// </summary>
public enum Act2112TeamStatus
{
    Busy,
    Wait,
    Finish,
}
