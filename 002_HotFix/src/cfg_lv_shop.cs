/*
 * Data row of unlocks and limits for one shop lv; its desc is translated on read.
 */
using System;

public class cfg_lv_shop
{
		public int lv { get; set; }
	public int exp { get; set; }
	public int tili_buy { get; set; }
	public long building_ts { get; set; }
	public long battle_return { get; set; }
	public bool skip_fight { get; set; }
	public bool swap_mission { get; set; }
	public int auto_kill_pirate_limit { get; set; }//自动讨伐海盗上限 
	public bool talk { get; set; }
	public int accel_fight { get; set; }
	private string _desc;
	public string desc
	{
		get{ return Lang.TranslateFromDb( _desc);}
		// Before storing, each real newline is turned into the two characters backslash and n, so
		// a null value throws here.
		set{ _desc=value.Replace("\n","\\n");}
	}
	public int vip_gift_code { get; set; }
}
