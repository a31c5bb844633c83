/*
 * Serializable data row for one lv and season, holding exp, storage caps, population and mission
 * or item requirements, with no logic.
 */
using System;

[Serializable]
public class cfg_lv_state
{
	public int lv { get; set; }

	public int season { get; set; }

	public int exp { get; set; }

	public int store_metal { get; set; }

	public int store_crystal { get; set; }

	public int population { get; set; }

	public string mission_castle { get; set; }

	public int need_count { get; set; }

	public string next_need_item { get; set; }
}
