/// <summary>
/// Data row of fight_mod and store_max for one store_lv.
/// </summary>
public class cfg_lv_store
{

	public int store_lv { get; set; }



	public int fight_mod { get; set; }



	public int store_max { get; set; }

}
