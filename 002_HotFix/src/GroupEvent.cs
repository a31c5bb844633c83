/// <summary>
/// Group change event kinds, numbered Added 0, Removed 1, AddedOrRemoved 2.
/// </summary>
public enum GroupEvent
{
    Added,
    Removed,
    AddedOrRemoved
}
