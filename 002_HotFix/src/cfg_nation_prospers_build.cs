/// <summary>
/// Row for a bcount value with needed items, normal and _up reward items, and prospers rewards.
/// </summary>
public class cfg_nation_prospers_build
{
		public int bcount { get; set; }
	public string need_items { get; set; }
	public string reward_items { get; set; }
	public string reward_items_up { get; set; }
	public int reward_prospers { get; set; }
	public int reward_prospers_up { get; set; }
}
