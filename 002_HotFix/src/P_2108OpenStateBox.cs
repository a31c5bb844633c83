/// <summary>
/// Adds blind_box_key_num and blind_box_num to the inherited get_item and cost_item.
/// </summary>
public class P_2108OpenStateBox : P_2108GetAndCost
{
    public int blind_box_key_num;

    public int blind_box_num;
}
