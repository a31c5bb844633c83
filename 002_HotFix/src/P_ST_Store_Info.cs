/// <summary>
/// Inventory entry; ship_id is 0 while it is not fitted to a ship.
/// </summary>
public class P_ST_Store_Info
{
    /**
	 * 背包道具id 
	 */
	public int id;

    /**
	 * 类型 
	 */
	public int type;

    /**
	 * 道具id 
	 */
	public int itemid;

    /**
	 * 已放置数量 
	 */
	public int use_count;

    /**
	 * 船id(放置位就为正常值 反之为0)
	 */
	public int ship_id;

    /**
	 * 当前雷达绑定的舰长id
	 */
	public int link_eid;
}
