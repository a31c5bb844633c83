/// <summary>
/// Extends P_DefenseUnit with def_uid, castle_id and land_type fields.
/// </summary>
public class P_2108DefenceUnit : P_DefenseUnit
{
	/// <summary>
	/// 自增uid，等于数据库中的主键
	/// </summary>
	public int def_uid;
	public int castle_id;
	public int land_type;
}
