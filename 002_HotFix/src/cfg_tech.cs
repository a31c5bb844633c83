/*
 * Serializable tech config row; tname and tdesc return their stored text after
 * Lang.TranslateFromDb. blvneed2 and blvPos parse blvneed lazily as a position and a level
 * separated by a pipe, and either getter fills both cached fields.
 */
using System;
using UnityEngine;

[System.Serializable]
public class cfg_tech
{
	/// <summary>
	/// tid
	/// </summary>
	public int tid{ get; set; }

	/// <summary>
	/// ttype
	/// </summary>
	public int ttype{ get; set; }


    private string _tname;
	/// <summary>
	/// tname
	/// </summary>
	public string tname{ get{ return Lang.TranslateFromDb(_tname); }
        set{ _tname = value; } }


	/// <summary>
	/// blvneed
	/// </summary>
	public string blvneed{ get; set; }

	/// <summary>
	/// tidneed
	/// </summary>
	public int tidneed{ get; set; }

	/// <summary>
	/// tlv
	/// </summary>
	public int tlv{ get; set; }

	/// <summary>
	/// needtime
	/// </summary>
	public int needtime{ get; set; }

	/// <summary>
	/// needitem
	/// </summary>
	public string needitem{ get; set; }

	/// <summary>
	/// totalstep
	/// </summary>
	public int totalstep{ get; set; }

    private string _tdesc;
	/// <summary>
	/// tdesc
	/// </summary>
	public string tdesc{ get{ return Lang.TranslateFromDb(_tdesc); }
        set{ _tdesc = value; } }

	/// <summary>
	/// tvalue
	/// </summary>
	public int tvalue{ get; set; }

    /// <summary>
    /// Zero is the not-parsed marker, so a parsed value of 0 is parsed again on every read.
    /// </summary>
    private int _blvneed2 = 0;

    public int blvneed2
    {
        get
        {
            if (_blvneed2 == 0)
            {
                // For "3|12", blvPos becomes 3 and blvneed2 becomes 12; a value without a pipe
                // throws IndexOutOfRangeException, and a non-numeric part throws FormatException.
                string[] p = blvneed.Split('|');
                _blvPos = Convert.ToInt32(p[0]);
                _blvneed2 = Convert.ToInt32(p[1]);
            }
            return _blvneed2;
        }
    }

    private int _blvPos = 0;

    public int blvPos
    {
        get 
        {
            // Same parse as blvneed2, so whichever getter runs first caches both values.
            if (_blvPos == 0)
            {
                string[] p = blvneed.Split('|');
                _blvPos = Convert.ToInt32(p[0]);
                _blvneed2 = Convert.ToInt32(p[1]);
            }
            return _blvPos; 
        }
    }

    public string icon { get; set; }

    public string is_building_related { get; set; }
}
