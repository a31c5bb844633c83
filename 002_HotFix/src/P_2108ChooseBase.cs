/// <summary>
/// Plain pair of a castle id and a choose_team string.
/// </summary>
public class P_2108ChooseBase
{
	public int castle_id;

	public string choose_team;
}
