/// <summary>
/// Blind box count, key count and the personal reward flag.
/// </summary>
public class P_2108BlackBoxInfo
{
    /// <summary>
    /// 领取的黑盒
    /// </summary>
	public int blind_box_num;

    /// <summary>
    /// 钥匙数
    /// </summary>
	public int blind_box_key_num;

    /// <summary>
    /// 0:未领取，1: 已经领取
    /// </summary>
	public int get_personal_reward;
}
