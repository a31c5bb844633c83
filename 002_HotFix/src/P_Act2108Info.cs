/*
 * Plain data for activity 2108: map and act steps, points, team choice, final result, equipment
 * and mission lists, boss fields and blind box counts.
 */
using System.Collections.Generic;

public class P_Act2108Info
{
	public int map_step;

	/// <summary>
	/// 赏金值表示为第几回合 当大于值是为1回合
	/// </summary>
	public int act_step;

	/// <summary>
	/// Held as a long, unlike the int timestamps around it.
	/// </summary>
	public long next_act_step_ts;

	public int act_point;

	public string choose_team;

	public int final_win;

	public int get_final_reward;

	public List<P_2108ModuleInfo> equip_info;

	public List<P_2108MissionInfo> mission_info;

	public int get_legendary_pirate_reward_count;

    public List<P_2108DayMissionPoint> today_get_point_list;

    public int kill_hp_point;

    public int boss_castle_id;

    /// <summary>
    /// -1:不存在领主
    /// </summary>
    public int boss_lv;

    public int boss_create_ts;

    public int boss_end_ts;

    public int boss_next_create_ts;

    public int attack_boss_num;

	public int blind_box_num;

	public int blind_box_key_num;

	public int get_personal_reward;
}
