/// <summary>
/// One wreckage object: its 1-based obj_id, its stage (2 counts as reformed) and its count.
/// </summary>
public class P_WreckageInfo
{
	public int obj_id;

	public int stage;

	public int wreckage_count;
}
