/// <summary>
/// Payment row with a translated name and desc. Its helpers pick the platform-specific value and
/// parse the first item out of the present and ext_items strings.
/// </summary>
public class cfg_payment
{
		public int id { get; set; }
	public string price_cn { get; set; }
	public int value { get; set; }
	public int value_oversea { get; set; }

	
	/// <summary>
	/// This is a public field, so code that sets _name directly bypasses nothing, and the name
	/// getter still translates it.
	/// </summary>
	public string _name;
	public string name
	{
		get{ return Lang.TranslateFromDb( _name);}
		set{ _name=value;}
	}

	private string _desc;
	public string desc
	{
		get{ return Lang.TranslateFromDb( _desc);}
		set{ _desc=value;}
	}
	
	public string present { get; set; }
	public string ext_items { get; set; }
	public int qua { get; set; }
	public string price_us { get; set; }
	public int id_price_level { get; set; }
	public int points { get; set; }

	public int Get_Intimacy()
	{
		// When PlatformWrap.IsOversea() is true, value_oversea is returned; otherwise value is
		// returned.
		if (PlatformWrap.IsOversea()) {
			return value_oversea;
		}
		return value;
	}

	public P_Item GetPresentItem()
	{
		if (string.IsNullOrEmpty(present)) {
			return null;
		}
		// Only the first parsed item is returned and any others in the string are ignored; a null
		// result means the string was empty.
		return GlobalUtils.ParseItem(present) [0];
	}

	public P_Item GetExtItem()
	{
		if (string.IsNullOrEmpty(ext_items)) {
			return null;
		}
		// Same rule as GetPresentItem, applied to ext_items.
		return GlobalUtils.ParseItem(ext_items)[0];
	}
}
