/// <summary>
/// Data row pairing a lv with its unlock_slot value.
/// </summary>
public class cfg_lv_fission_shop
{
		public int lv { get; set; }
	public int unlock_slot { get; set; }
}
