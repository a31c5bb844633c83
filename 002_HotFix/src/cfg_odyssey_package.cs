/// <summary>
/// Package row with untranslated name and desc and an id_price_level value.
/// </summary>
public class cfg_odyssey_package
{
		public int id { get; set; }
	public string name { get; set; }
	public string desc { get; set; }
	public int id_price_level { get; set; }
}
