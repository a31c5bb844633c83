/// <summary>
/// One rebel pursuit shop good, with its item and cost kept as raw strings.
/// </summary>
public class cfg_rebel_pursuit_good
{
	/// <summary>
	/// id
	/// </summary>
	public int id{ get; set; }

	/// <summary>
	/// good
	/// </summary>
	public string good{ get; set; }

	/// <summary>
	/// cost
	/// </summary>
	public string cost{ get; set; }
	

}
