/// <summary>
/// Box-opening reply with cost_item, get_item and box_num fields.
/// </summary>
public class P_2110OpenBox
{
    public string cost_item;
    public string get_item;
    public int box_num;
}
