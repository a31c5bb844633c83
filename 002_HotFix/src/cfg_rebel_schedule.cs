/// <summary>
/// Rebel schedule row keyed by mid with two client reward strings.
/// </summary>
public class cfg_rebel_schedule
{
	/// <summary>
	/// id
	/// </summary>
	public int mid{ get; set; }


    public string reward_client { get; set; }

    public string rand_reward_client { get; set; }


}
