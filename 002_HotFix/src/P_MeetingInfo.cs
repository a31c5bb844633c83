/// <summary>
/// Meeting task progress for one player, as sent by the server.
/// </summary>
public class P_MeetingInfo
{
    /**
	 * 玩家id
	 */
    public int uid;

    /**
	 * 当前任务进度 
	 */
    public int step;
    /**
	 * 1=已完成 0=未完成 
	 */
    public bool finished;

    /**
	 * 任务指挥数量 
	 */
    public int do_number;

    /**
	 * 任务最大进度
	 */
    public int tid;

    /**
	 * 1=已领取奖励 0=未领取奖励 
	 */
    public int get_reward;
}
