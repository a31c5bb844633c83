/// <summary>
/// Data row of integer and string columns with no logic of its own; every property is a plain
/// automatic get and set.
/// </summary>
public class cfg_wild
{
	public int w_type {get;set;}
	public int w_lv {get;set;}
	public string w_monst {get;set;}
	public string w_monst_hire {get;set;}
	public int w_one_get_type {get;set;}
	public string w_one_get {get;set;}
	public int update_ts {get;set;}
	public int w_first_get_type {get;set;}
	public string w_first_get {get;set;}
	public int atk_time {get;set;}
	public int protect_time {get;set;}
	public string refresh_legend_or_terrain {get;set;}
	public string graph_param {get;set;}
}
