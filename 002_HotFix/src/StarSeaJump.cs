/// <summary>
/// Star jump result: the cost item string and the node reached.
/// </summary>
public class StarSeaJump
{
    public string cost_item;
    public int cur_node;
}
