/// <summary>
/// Dropdown state stored as an int, with 0 for the normal state and 1 for QuaState.
/// </summary>
public enum DropDownType : int
{
    NormalState = 0,
    QuaState = 1,
}
