/// <summary>
/// One player in the battle sign-up list.
/// </summary>
public class P_2111BattleInfo
{
    public int uid;
    /// <summary>
    /// 头像
    /// </summary>
    public int uphoto;
    public int land_type;
    public int castle_id;
    /// <summary>
    /// 钥匙数
    /// </summary>
    public int key_num;
    /// <summary>
    /// 报名状态 1-已报名
    /// </summary>
    public int state;
    /// <summary>
    /// 玩家名字
    /// </summary>
    public string uname;
}
