/// <summary>
/// reformWreckageObj reply: the cost, the moon castle id, the updated entries and the current
/// chapter.
/// </summary>
public class P_WreckageReform
{
	public string cost_item;

	public int moon_castle_id;

	public P_WreckageInfo[] wreckage_info;

	public string current_chapter;
}
