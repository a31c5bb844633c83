//*************************************************************************************************
// Notice !  本文件由http_code_generater工具生成，请勿修改
//*************************************************************************************************


public class P_ContendReportTeam
{
	/// <summary>
	/// 玩家uid
	/// </summary>
	public int uid;
	/// <summary>
	/// 玩家名称
	/// </summary>
	public string uname;
	/// <summary>
	/// 舰队所属坐标
	/// </summary>
	public int pos;
	/// <summary>
	/// 舰队所属编队
	/// </summary>
	public int seq;
	/// <summary>
	/// 舰队编号
	/// </summary>
	public int team_id;
}
