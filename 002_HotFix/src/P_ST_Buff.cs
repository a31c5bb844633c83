/// <summary>
/// A held buff. type tells how it was obtained; 100 and 101 are treated differently on selection.
/// </summary>
public class P_ST_Buff
{
    /**
	 * buff唯一id 
	 */
	public int buffId;

    /**
	 * 新节点的类型(100对钢铁小队的任务 3 对 战火孤星的任务则为3 ....), 换buff时做区分 
	 */
	public int id;

    /**
	 * 获得buff的方式(100.完成钢铁小队任务  101.完成战火孤星任务  1.第1个节点获得   2.第2个节点获得  3.第3个节点获得) 
	 */
	public int type;
}
