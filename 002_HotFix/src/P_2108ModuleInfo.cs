/// <summary>
/// A module item as sent by the server.
/// </summary>
public class P_2108ModuleInfo
{
	public int id;

	public int type;

	/// <summary>
	/// 品质
	/// </summary>
	public int qua;

	public int lv;

	public int worn;

	/// <summary>
	/// 技能id
	/// </summary>
	public int skill_id;

	/// <summary>
	/// The copy keeps every field, the skill id too.
	/// </summary>
	public P_2108ModuleInfo Clone()
	{
		return new P_2108ModuleInfo
		{
			id = id,
			type = type,
			qua = qua,
			lv = lv,
			worn = worn,
			skill_id = skill_id
		};
	}
}
