/*
 * Attribute row with several texts translated on read, quality bounds, stat and condition strings,
 * and a rate, plus three public fields for parsed data that start empty.
 */
using System.Collections.Generic;

public class cfg_radar_attribute
{
		public int id { get; set; }

	private string _name;
	public string name
	{
		get{ return Lang.TranslateFromDb( _name);}
		set{ _name=value;}
	}
	public int min_quality { get; set; }
	public int max_quality { get; set; }
	public string ori_stats { get; set; }
	public string upgrade_add { get; set; }
	public string condition { get; set; }
	public int rate { get; set; }

	private string _desc;
	public string desc
	{
		get{ return Lang.TranslateFromDb( _desc);}
		set{ _desc=value;}
	}

	/// <summary>
	/// A public auto-property that holds the raw tips key; the tips property below translates it.
	/// </summary>
	public string _tips { get; set; }
	public string tips
	{
		get { return Lang.TranslateFromDb(_tips); }
		set { _tips = value; }
	}
	public int type { get; set; }
	public int icon { get; set; }
	public int place { get; set; }

	private string _main_attr_desc;
	public string main_attr_desc
	{
		get{ return Lang.TranslateFromDb( _main_attr_desc);}
		set{ _main_attr_desc=value;}
	}
	public string unsuit_info { get; set; }
	public string desc_params { get; set; }

	/// <summary>
	/// paramStrs, dic and _dicCondition have no initializer and nothing in this class fills them,
	/// so they read as null until other code assigns them.
	/// </summary>
	public string[] paramStrs;
	public Dictionary<int, object[]> dic;
    public Dictionary<int, int> _dicCondition;
}
