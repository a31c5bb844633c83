/// <summary>
/// Roll row; roll_pool and cost_item are raw strings.
/// </summary>
public class cfg_item_plating_roll
{
    public int id { get; set; }//id
    public string roll_pool { get; set; }//道具包括镀装芯片和镀装水晶包
    public string cost_item { get; set; }//消耗物品
}
