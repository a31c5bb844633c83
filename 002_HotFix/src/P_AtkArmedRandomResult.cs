/// <summary>
/// Random node outcome; a buff_id of 0 means no buff.
/// </summary>
public class P_AtkArmedRandomResult
{
    /**
	 * 随机奖励buff 
	 */
	public int buff_id;

    /**
	 * 随机道具 
	 */
	public string get_reward;
}
