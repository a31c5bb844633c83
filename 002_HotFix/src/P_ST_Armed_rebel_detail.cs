/// <summary>
/// One voyage node; it has a pending buff while can_get_buff is set and get_reward is 0.
/// </summary>
public class P_ST_Armed_rebel_detail
{
    /**
	 * 可以选择的buff 
	 */
	public string can_get_buff;

    /**
	 * 位置 
	 */
	public int pos;

    /**
	 * 是否完成(0.未完成   1.已完成) 
	 */
	public int finished;

    /**
	 * 是否领取奖励 
	 */
	public int get_reward;

    /**
	 * 新节点的类型(100对钢铁小队的任务 3 对 战火孤星的任务则为3 ....) 
	 */
	public int id;

    /**
	 * 是否战斗 
	 */
	public int is_battle;
}
