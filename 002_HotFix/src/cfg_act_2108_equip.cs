public partial class cfg_act_2108_equip
{
    public int type { get; set; }
    private string _name;
    private string _attr_desc;
    /// <summary>
    /// name and attr_desc pass their backing fields through Lang.TranslateFromDb on every read,
    /// while the setters store raw text.
    /// </summary>
    public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }
    public string attr { get; set; }
    public string icon { get; set; }
    public string attr_desc { get { return Lang.TranslateFromDb(_attr_desc); } set { _attr_desc = value; } }
    public int lv { get; set; }
    public int qua { get; set; }
    public int qua_param { get; set; }
    /// <summary>
    /// up_condition stays an unparsed string.
    /// </summary>
    public string up_condition { get; set; }
}
