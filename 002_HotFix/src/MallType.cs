/// <summary>
/// Mall kinds numbered from 1, so the zero default matches neither member.
/// </summary>
public enum MallType
{
    Item_SW = 1,
    Item_Friend = 2,
}
