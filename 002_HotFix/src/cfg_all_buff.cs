public partial class cfg_all_buff
{
    private string _desc;
    public int id { get; set; }
    /// <summary>
    /// Only desc is translated on read through Lang.TranslateFromDb, and every other member returns
    /// its stored value.
    /// </summary>
    public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } }
    public int buff_type { get; set; }
    public int param_type { get; set; }
    public string data_com { get; set; }
    public int commander_add { get; set; }
    public int caption_add { get; set; }
    /// <summary>
    /// tech_add and item_buff_add are strings, while the other add columns are integers.
    /// </summary>
    public string tech_add { get; set; }
    public int building_add { get; set; }
    public string item_buff_add { get; set; }
    public int base_type { get; set; }
}
