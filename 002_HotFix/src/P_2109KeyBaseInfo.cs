/// <summary>
/// One tracking-list entry; TrackKeyBase rewrites its key_num and track_castle_id in place.
/// </summary>
public class P_2109KeyBaseInfo
{
    public int uid;
    public int land_type;
    public int key_num;
    public int track_castle_id;
    public int track_num;
    public string name;
    public int world_pos;
    public int photo_frame;
    public int uphoto;
}
