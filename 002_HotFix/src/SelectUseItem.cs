/// <summary>
/// Two item actions, with USE = 0 as the default and BUY = 1.
/// </summary>
public enum SelectUseItem
{
    USE,
    
    BUY,
}
