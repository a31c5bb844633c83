/// <summary>
/// Data holder with a single get_item string and no behavior.
/// </summary>
public class P_2108ResultReward
{
	public string get_item;
}
