/// <summary>
/// Holds get_item and cost_item strings; P_2108OpenStateBox extends it.
/// </summary>
public class P_2108GetAndCost
{
    public string get_item;
    public string cost_item;
}
