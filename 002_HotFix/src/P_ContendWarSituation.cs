//*************************************************************************************************
// Notice !  本文件由http_code_generater工具生成，请勿修改
//*************************************************************************************************


/// <summary>
/// 抢夺战地图战况
/// </summary>
public class P_ContendWarSituation
{
	/// <summary>
	/// Contested point this situation belongs to; state and soldier totals are for this planet
	/// only.
	/// </summary>
	public int planet_id;
	/// <summary>
	/// 状态1攻方胜2守方胜3双方平局4正在战斗中
	/// </summary>
	public int state;
	/// <summary>
	/// 攻方舰队总数
	/// </summary>
	public long atk_soldier;
	/// <summary>
	/// 守方舰队总数
	/// </summary>
	public long def_soldier;
}
