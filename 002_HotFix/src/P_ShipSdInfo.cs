/// <summary>
/// Shield slot state for one ship, including soldier count and order position.
/// </summary>
public class P_ShipSdInfo
{
    /**
	 * 船ID
	 */
    public int ship_id;

    /**
	 * 士兵数量
	 */
    public int soldier;
    /**
	 * 士兵上限
	 */
    public int max_soldier;

    /**
	 * 船序位置 
	 */
    public int index_pos;

    /**
	 * 最后维修时间 
	 */
    public int last_repair_ts;

    /**
	 * 战斗序列(每次战斗开始时赋值) 
	 */
    public int seq_battle;
}
