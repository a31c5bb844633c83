/// <summary>
/// 嚣张的怪兽
/// </summary>
public class P_2110Room
{
    public int room_id;
    public int create_uid;
    public string create_user_name;
    public int hp;
    public int hp_max;
    /// <summary>
    /// 0-正常 1-被拔限额证
    /// </summary>
    public int status;
    public int end_ts;
    public int castle_id;
    /// <summary>
    /// protobuffs.cpp_monster_lv.id
    /// </summary>
    public int boss_id;
    public int share_num;
    public int join_ticket;
}
