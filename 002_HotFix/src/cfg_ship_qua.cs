/// <summary>
/// Quality modifiers per quality id, each with a base bonus and per-level growth.
/// </summary>
public class cfg_ship_qua
{

	/// <summary>
	/// id
	/// </summary>
	public int qua_id{ get; set; }

	/// <summary>
	/// 数值加成
	/// </summary>
	public int ship_qua_mod{ get; set; }

	/// <summary>
	/// 每级成长修正
	/// </summary>
	public float ship_qua_step_mod{ get; set; }

	/// <summary>
	/// 数值加成
	/// </summary>
	public int ship_qua_mod2{ get; set; }

	/// <summary>
	/// 每级成长修正
	/// </summary>
	public float ship_qua_step_mod2{ get; set; }

}
