//*************************************************************************************************
// Notice !  本文件由http_code_generater工具生成，请勿修改
//*************************************************************************************************

using System.Collections.Generic;

/// <summary>
/// 战报详情
/// </summary>
public class P_ContendBattleReportDetail
{
	/// <summary>
	/// 攻方ID
	/// </summary>
	public List<P_ContendReportTeam> atk;
	/// <summary>
	/// 防守方ID
	/// </summary>
	public List<P_ContendReportTeam> def;
	/// <summary>
	/// 战斗结果
	/// </summary>
	public List<P_Contend_BattleReport> result;
	/// <summary>
	/// 攻方舰队总数
	/// </summary>
	public long atk_soldier;
	/// <summary>
	/// 守方舰队总数
	/// </summary>
	public long def_soldier;
	/// <summary>
	/// 和v_app历史报告一致
	/// </summary>
	public int state;
	/// <summary>
	/// 攻方战斗状态从OaBattleState枚举中返回
	/// </summary>
	public string atk_state;
	/// <summary>
	/// 是否加速战斗1加速
	/// </summary>
	public int speed_up;
	/// <summary>
	/// Sent by the server with no documented meaning here; keep the field so deserialization still
	/// matches the payload.
	/// </summary>
	public int in_team;
}
