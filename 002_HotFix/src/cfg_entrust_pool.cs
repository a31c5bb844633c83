/// <summary>
/// Pool entry pairing a raw reward string with a type and count.
/// </summary>
public class cfg_entrust_pool
{    
    public int id{ get; set; } 
    public string reward{ get; set; } 
    public int type{ get; set; } 
    public int num{ get; set; } 
}
