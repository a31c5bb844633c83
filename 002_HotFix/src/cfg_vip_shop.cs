/// <summary>
/// Data row of plain integer and string columns, with name and desc passed through
/// Lang.TranslateFromDb on every read.
/// </summary>
public class cfg_vip_shop
{
	public int id {get;set;}
	public int itemid {get;set;}
	public int type {get;set;}
	public string gift_contents {get;set;}
	public int place {get;set;}
	private string _name;
	/// <summary>
	/// Unlike cfg_user_map_res, this getter also passes null or empty values to Lang.
	/// </summary>
	public string name {get{return Lang.TranslateFromDb(_name);} set{_name = value;}}
	private string _desc;
	public string desc {get{return Lang.TranslateFromDb(_desc);} set{_desc = value;}}
	public int count {get;set;}
	public int reduce_buy_gold {get;set;}
	public int max_gold {get;set;}
	public int gold_inc {get;set;}
	public string condition {get;set;}
	public string shop_lv_max_buy {get;set;}
	public int buy_itemid {get;set;}
	public int group_exchange {get;set;}
}
