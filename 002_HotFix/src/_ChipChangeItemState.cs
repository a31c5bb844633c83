/// <summary>
/// Two chip actions numbered implicitly, Reform = 0 (the default) and Refactor = 1.
/// </summary>
public enum _ChipChangeItemState
{
    Reform,
    Refactor
}
