/// <summary>
/// Weighted reward entry per level, with the reward kept as raw text.
/// </summary>
public class cfg_emergency_urgent_task_reward
{    
    public int id{ get; set; } 
    public int lv{ get; set; } 
    public string reward{ get; set; } 
    public int weight{ get; set; } 
}
