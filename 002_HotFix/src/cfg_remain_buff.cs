/*
 * Buff config row; name and buff_desc return their stored text after Lang.TranslateFromDb.
 * ResolveAction turns the action string into a map from attribute key to value, taken from entries
 * whose action id is 26. It sets IsShipAttr when CommanderConst.IsShipAttrBuff accepts one of
 * those keys. IsAttrBuff and GetAttrDic only reflect that map after ResolveAction has run.
 */
using System;
using System.Collections.Generic;

public class cfg_remain_buff
{

	/// <summary>
	/// Id
	/// </summary>
	public int buff_id{ get; set; }

    private string _name;
	/// <summary>
	/// name
	/// </summary>
	public string name{ 
        get{ return Lang.TranslateFromDb(_name); }
        set{ _name = value; }
    }

    private string _buff_desc;
	/// <summary>
	/// buff_desc
	/// </summary>
	public string buff_desc{ get { return Lang.TranslateFromDb(_buff_desc); } set { _buff_desc = value; } }

	/// <summary>
	/// condition
	/// </summary>
	public string condition{ get; set; }

	/// <summary>
	/// action
	/// </summary>
	public string action{ get; set; }

	/// <summary>
	/// icon
	/// </summary>
	public string icon{ get; set; }

	/// <summary>
	/// disappear_action
	/// </summary>
	 public string disappear_action{ get; set; }

	/// <summary>
	/// disappear_condition
	/// </summary>
	 public int disappear_condition{ get; set; }

	/// <summary>
	/// limit
	/// </summary>
	public int limit{ get; set; }

	/// <summary>
	/// buff_type
	/// </summary>
	public int buff_type{ get; set; }
	

    /// <summary>
    /// Null until ResolveAction reads an id-26 entry; IsAttrBuff uses null to mean there are no
    /// attribute entries.
    /// </summary>
    private Dictionary<int, int> _dicAttr;
    public bool IsShipAttr;

    public bool IsAttrBuff()
    {
        return _dicAttr != null;
    }

    public void ResolveAction()
    {
        if (string.IsNullOrEmpty(action))
        {
            return;
        }

        // Entries split on commas and fields on pipes: "26|1|5|100" maps key 5 to value 100, and
        // the second field is not read.
        string[] ss = action.Split(',');
        foreach (string sss in ss)
        {
            string[] param = sss.Split('|');

            // A non-numeric id throws FormatException; ids other than 26 fall through the switch
            // and are ignored.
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
                    if (!int.TryParse(param[2], out attrKey))
                    {
                        throw new Exception("cfg_remain_buff wrong format buffId=" + buff_id);
                    }
                    int attrValue;
                    if (!int.TryParse(param[3], out attrValue))
                    {
                        throw new Exception("cfg_remain_buff wrong format buffId=" + buff_id);
                    }
                    if(CommanderConst.IsShipAttrBuff(attrKey))
                    {
                        IsShipAttr = true;
                    }

                    // A key repeated in the action string, or a second ResolveAction call, makes
                    // Add throw.
                    _dicAttr.Add(attrKey, attrValue);
                }
                    break;
            }
        }
    }

    /// <summary>
    /// 只支持属性万能BUFF
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, int> GetAttrDic()
    {
        return _dicAttr;
    }
}
