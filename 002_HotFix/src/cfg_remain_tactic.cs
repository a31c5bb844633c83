/*
 * Tactic config row; name, desc and desc2 return their stored text after Lang.TranslateFromDb.
 * ResolveAction walks the action string and collects attribute key/value pairs from entries with
 * action id 26 into a map. It sets IsShipAttr when CommanderConst.IsShipAttrBuff accepts a key,
 * and throws on any entry with id 28. IsAttrRemain and GetAttrDic only reflect the map after
 * ResolveAction has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cfg_remain_tactic
{

	/// <summary>
	/// mtid
	/// </summary>
	public int mtid{ get; set; }

	/// <summary>
	/// lv
	/// </summary>
	public int lv{ get; set; }

	/// <summary>
	/// type
	/// </summary>
	public int type{ get; set; }

    private string _name;
    /// <summary>
    /// name
    /// </summary>
	 public string name{ get{ return Lang.TranslateFromDb(_name); } set{ _name = value; } }

	/// <summary>
	/// actionCondition
	/// </summary>
	public string action_condition{ get; set; }

	/// <summary>
	/// action
	/// </summary>
	public string action{ get; set; }

	/// <summary>
	/// desc
	/// </summary>
	 private string _desc;
    /// <summary>
    /// desc
    /// </summary>
	public string desc{ get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } }

	/// <summary>
	/// desc2
	/// </summary>
	 private string _desc2;
    /// <summary>
    /// desc2
    /// </summary>
	public string desc2{ get { return Lang.TranslateFromDb(_desc2); } set { _desc2 = value; } }

	/// <summary>
	/// cd
	/// </summary>
	public int cd{ get; set; }

	/// <summary>
	/// duration
	/// </summary>
	public int duration{ get; set; }

	/// <summary>
	/// exp
	/// </summary>
	public int exp{ get; set; }

	/// <summary>
	/// icon
	/// </summary>
	public string icon{ get; set; }

	/// <summary>
	/// useItem
	/// </summary>
	public string use_item{ get; set; }
	
    /// <summary>
    /// Created by the first id-26 entry, so it stays null for tactics without one.
    /// </summary>
    private Dictionary<int, int> _dicAttr;
    public bool IsShipAttr;

    public bool IsAttrRemain()
    {
        return _dicAttr != null;
    }

    /// <summary>
    /// 只支持属性万能BUFF
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, int> GetAttrDic()
    {
        return _dicAttr;
    }

    /// <summary>
    /// tips
    /// </summary>
    public string tips{ get; set; }

    public void ResolveAction()
    {
        // There is no empty check here: a null action throws NullReferenceException, and an empty
        // one makes int.Parse throw.
        string[] ss = action.Split(',');
        foreach (string sss in ss)
        {
            // An entry such as "26|0|7|250" adds key 7 with value 250; the second field is
            // ignored.
            string[] param = sss.Split('|');

            int actionId = int.Parse(param[0]);
            switch (actionId)
            {
                case 26:
                    {
                        if (_dicAttr == null)
                        {
                            _dicAttr = new Dictionary<int, int>();
                        }
                        int attrKey;
                        // An id-26 entry with fewer than three fields throws
                        // IndexOutOfRangeException here rather than the format message.
                        if (!int.TryParse(param[2], out attrKey))
                        {
                            throw new Exception("cfg_remain_tatic wrong format mtid=" + mtid);
                        }
                        int attrValue;
                        if (!int.TryParse(param[3], out attrValue))
                        {
                            throw new Exception("cfg_remain_tatic wrong format mtid=" + mtid);
                        }
                        if (CommanderConst.IsShipAttrBuff(attrKey))
                        {
                            IsShipAttr = true;
                        }

                        // Duplicate keys make Add throw, including on a second ResolveAction call.
                        _dicAttr.Add(attrKey, attrValue);
                    }
                    break;
                // An id-28 entry stops the whole parse with an exception naming mtid.
                case 28:
                    {
                        throw new Exception("commander talent has removed id =" + mtid);
                    }
            }
        }
    }
}
