/// <summary>
/// Route selection result: the cost and the new sect choice string.
/// </summary>
public class P_StarSeaSelectSect
{
    public string cost_item;
    public string choose_sect;
}
