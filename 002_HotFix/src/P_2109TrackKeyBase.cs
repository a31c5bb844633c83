/// <summary>
/// Reply whose cost, castle id and key count TrackKeyBase applies.
/// </summary>
public class P_2109TrackKeyBase
{
    public string cost_item;
    public int castle_id;
    public int key_num;
}
