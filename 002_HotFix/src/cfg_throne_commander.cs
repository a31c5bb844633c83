/// <summary>
/// Plain row of integer properties for one lv, holding its exp and other level settings, with no
/// logic of its own.
/// </summary>
public class cfg_throne_commander
{
	public int lv {get;set;}
	public int exp {get;set;}
	public int wall_ship_nc_lv4 {get;set;}
	public int gather_ship_nc_lv4 {get;set;}
	public int gather_ship_nc_lv5 {get;set;}
	public int gather_ship_nc_lv6 {get;set;}
	public int radar_open {get;set;}
	public int wall_ship_nc_lv5 {get;set;}
	public int wall_ship_nc_lv6 {get;set;}
	public int ship_nc_lv6 {get;set;}
}
