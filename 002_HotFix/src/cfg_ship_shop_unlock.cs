using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shop unlock row; ResolveUnitPos turns unit_pos into positions by unit index.
/// </summary>
public class cfg_ship_shop_unlock
{
    /// <summary>
    /// Null until ResolveUnitPos runs; each call replaces it with a new lookup.
    /// </summary>
    public Dictionary<int, Vector4> _unitPos;

	/// <summary>
	/// ship_id
	/// </summary>
	public int ship_id{ get; set; }

	/// <summary>
	/// index
	/// </summary>
	public int index{ get; set; }

	/// <summary>
	/// ship_display_id
	/// </summary>
	public int ship_display_id{ get; set; }

	/// <summary>
	/// basedegree
	/// </summary>
	public int basedegree{ get; set; }

	/// <summary>
	/// gold
	/// </summary>
	public int gold{ get; set; }

	/// <summary>
	/// unlockodds
	/// </summary>
	public int unlock_odds{ get; set; }

	/// <summary>
	/// unitnum
	/// </summary>
	public int unit_num{ get; set; }

	/// <summary>
	/// rewards
	/// </summary>
	public int rewards{ get; set; }

	/// <summary>
	/// unit_pos
	/// </summary>
	public string unit_pos{ get; set; }

	/// <summary>
	/// user_lv
	/// </summary>
	public int user_lv{ get; set; }

    public void ResolveUnitPos()
    {
        _unitPos = new Dictionary<int, Vector4>(5);
        // A null unit_pos throws; each ',' entry holds five '|' fields.
        string[] ss = unit_pos.Split(',');
        foreach (var sss in ss)
        {
            string[] param = sss.Split('|');

            // Fields 1 to 3 are divided by 1000 while field 4 is kept as is, e.g.
            // "2|1500|0|-500|90" gives (1.5, 0, -0.5, 90).
            Vector4 unitTran = new Vector4(GlobalUtils.ParseFloat(param[1]) / 1000, GlobalUtils.ParseFloat(param[2]) / 1000,
                GlobalUtils.ParseFloat(param[3]) / 1000, GlobalUtils.ParseFloat(param[4]));

            // Field 0 is the key; a repeated index throws ArgumentException.
            _unitPos.Add(int.Parse(param[0]), unitTran);
        }
    }
}
