/// <summary>
/// Maps a sequence number to a ship id.
/// </summary>
public class cfg_entrust_ship
{    
    public int seq_ship{ get; set; } 
    public int ship_id{ get; set; } 
}
