/// <summary>
/// Voyage progress and the saved ship order string.
/// </summary>
public class P_ST_Armed_rebel_info
{
    /**
	 * 当前Boss位置 
	 */
	public int rebel_pos;

    /**
	 * 当前阶段 
	 */
	public int stage;

    /**
	 * 出战顺序站位 
	 */
	public string ship_order;

    /**
	 * 分队出战的起始位置(中转下服) 
	 */
	public int ship_fight_base;
}
