/// <summary>
/// Star-sea state for one player within a region.
/// </summary>
public class P_StarSeaCollectionInfo
{
    /**
	 * 区域id
	 */
    public int rid;

    /**
	 * 当前所在星球
	 */
    public int cur_node;

    /**
	 * 免费采集次数
	 */
    public int free_times;

    /**
	 * 星粒子数量
	 */
    public int particle_num;

    /**
	 * 下一轮重置时间
	 */
    public long refresh_ts;

    /**
	 * 选路信息
	 */
    public string choose_sect;
}
