/// <summary>
/// Links task type and level to raw monster and reward strings.
/// </summary>
public class cfg_emergency_urgent_task_npc_monst
{    
    public int id{ get; set; } 
    public int eid{ get; set; } 
    public int lv{ get; set; } 
    public string monsts{ get; set; } 
    public string reward{ get; set; } 
}
