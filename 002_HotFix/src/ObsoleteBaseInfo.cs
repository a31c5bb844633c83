/// <summary>
/// Data for a base of the older kind, with its state, expiry time and reward string.
/// </summary>
public class ObsoleteBaseInfo
{
    public int discus_uid;

    public string discus_name;

    /// <summary>
    /// 0-制作中 1-完成 2-过期消失
    /// </summary>
    public int discus_state;

    public int end_ts;

    /// <summary>
    /// 例 "2*40#1001*1"
    /// </summary>
    public string get_reward;
}
