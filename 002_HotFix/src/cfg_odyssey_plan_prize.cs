/// <summary>
/// Prize row holding exp and free and pro prize strings per id.
/// </summary>
public class cfg_odyssey_plan_prize
{
		public int id { get; set; }
	public int exp { get; set; }
	public string prize_free { get; set; }
	public string prize_pro { get; set; }
}
