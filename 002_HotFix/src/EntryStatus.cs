/// <summary>
/// Entry states with Closed as the implicit zero default, followed by Open and Prepare.
/// </summary>
public enum EntryStatus
{
    Closed,
    Open,
    Prepare
}
