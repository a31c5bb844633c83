//*************************************************************************************************
// Notice !  本文件由http_code_generater工具生成，请勿修改
//*************************************************************************************************


/// <summary>
/// 抢夺战斗统计详情
/// </summary>
public class P_Contend_BattleReport
{
	/// <summary>
	/// 攻守兵损带走比率
	/// </summary>
	public int atk_loss;
	/// <summary>
	/// 攻守兵损带走比率
	/// </summary>
	public int def_loss;
	/// <summary>
	/// 攻守兵损带走比率
	/// </summary>
	public int atk_state;
	/// <summary>
	/// 攻守兵损带走比率
	/// </summary>
	public int def_state;
	/// <summary>
	/// 用户姓名
	/// </summary>
	public string atk_name;
	/// <summary>
	/// 用户姓名
	/// </summary>
	public string def_name;
	/// <summary>
	/// 舰队受损编号
	/// </summary>
	public int atk_team_id;
	/// <summary>
	/// 舰队受损编号
	/// </summary>
	public int def_team_id;
	/// <summary>
	/// 战斗结果1攻方获胜0守方获胜
	/// </summary>
	public int is_win;
	/// <summary>
	/// 城堡ID
	/// </summary>
	public int castle_id;
	/// <summary>
	/// These position and sequence pairs decide how the team name properties label each side: a
	/// pair of 0 and 0 makes the name fall back to the raw team id.
	/// </summary>
	public int atk_pos;
	public int atk_seq;
	public int def_pos;
	public int def_seq;
	//不需要即时刷新的UI调用
	public string atk_team_name
	{
		// Builds a display label for the attacker's fleet, recomputed on each read. With atk_pos
		// and atk_seq both 0 it returns the id as text, e.g. atk_team_id 3 gives "3". Otherwise it
		// asks GameText for the fleet's default name, and uses the id text when that name is null
		// or empty.
		get
		{
			if (atk_pos == 0 && atk_seq == 0)
			{
				return atk_team_id.ToString();
			}
            else
            {
                string name = GameText.GetFleetCustomDefaultName(atk_team_id);
                if (!string.IsNullOrEmpty(name))
                {
                    return name;
                }
                else
                {
                    return atk_team_id.ToString(); 
                }
            }
		}
	}
    //不需要即时刷新的UI调用
    public string def_team_name
    {
        // Same rules as atk_team_name, applied to def_pos, def_seq and def_team_id.
        get
        {
            if (def_pos == 0 && def_seq == 0)
            {
                return def_team_id.ToString();
            }
            else
            {
                string name = GameText.GetFleetCustomDefaultName(def_team_id);
                if (!string.IsNullOrEmpty(name))
                {
                    return name;
                }
                else
                {
                    return def_team_id.ToString();
                }
            }
        }
    }
}
