/// <summary>
/// One shop offer: level, draw weight, special flag, raw cost strings and a purchase limit.
/// </summary>
public class cfg_emergency_space_time_shop
{    
    public int id{ get; set; } 
    public int lv{ get; set; } 
    public string good{ get; set; } 
    public int weight{ get; set; } 
    public int isspecial{ get; set; } 
    public string ori_cost{ get; set; } 
    public string cost{ get; set; } 
    public int limit{ get; set; } 
}
