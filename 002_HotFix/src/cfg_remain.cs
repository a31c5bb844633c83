/// <summary>
/// Per-type settings for commander relics: initial tactic quality, exp, priority and action type.
/// </summary>
public class cfg_remain
{
	/// <summary>
	/// remainType
	/// </summary>
	public int type_id{ get; set; }

	/// <summary>
	/// tacticInitQua
	/// </summary>
	public int tactic_init_qua{ get; set; }

	/// <summary>
	/// exp
	/// </summary>
	public int exp{ get; set; }

	/// <summary>
	/// priority
	/// </summary>
	public int priority{ get; set; }

	/// <summary>
	/// actionType
	/// </summary>
	public int action_type{ get; set; }
	

}
