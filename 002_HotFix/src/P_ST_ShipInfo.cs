/// <summary>
/// Ship stats used during the voyage. team_id groups ships into fleets, and fight adds to team
/// power.
/// </summary>
public class P_ST_ShipInfo
{
    /**
	 * 战斗序列(每次战斗开始时赋值) 
	 */
	public int seq_battle;

    /**
	 * 船型id 
	 */
	public int ship_id;

    /**
	 * 用户id  
	 */
	public int uid;

    /**
	 * 船等级 
	 */
	public int ship_lv;

    /**
	 * 队伍id 
	 */
	public int team_id;

    /**
	 * 命中 
	 */
	public int hit;

    /**
	 * 闪避 
	 */
	public int miss;

    /**
	 * 护盾 
	 */
	public int shield;

    /**
	 * 高射 
	 */
	public int anti_aircraft;

    /**
	 * 船型 
	 */
	public int type;

    /**
	 * 实际形象 
	 */
	public string display;

    /**
	 * 火炮 
	 */
	public int cannon;

    /**
	 * 激光 
	 */
	public int laser;

    /**
	 * 导弹 
	 */
	public int missile;

    /**
	 * 飞机 
	 */
	public int plane;

    /**
	 * 生命值上限 
	 */
	public int hp_max;

    /**
	 * 战力 
	 */
	public int fight;

    /**
	 * 船星级 
	 */
	public int star_lv;

    /**
	 * 船品质 
	 */
	public int qua;

	/// <summary>
	/// Has no description given; not read in this code.
	/// </summary>
	public int seq;

    /**
	 * 船长id 
	 */
	public int captain_id;

    /**
	 * 船长品质 
	 */
	public int captain_qua;

    /**
	 * 雷达id 
	 */
	public int radar_id;

    /**
	 * 主唯一属性(百分比) 
	 */
	public int main_attr;

    /**
	 * 额外属性 
	 */
	public string extra_attr;

    /**
	 * 名字 
	 */
	public string name;
}
