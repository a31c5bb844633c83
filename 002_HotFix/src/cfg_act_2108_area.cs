public partial class cfg_act_2108_area
{
    public int id { get; set; }
    public int step { get; set; }

    /// <summary>
    /// rule_group, open_area and action_column all remain unparsed strings.
    /// </summary>
    public string rule_group { get; set; }

    public int week_day { get; set; }
    public int open_clock { get; set; }
    private string _desc;
    /// <summary>
    /// desc is translated on each read through Lang.TranslateFromDb, and the setter stores the raw
    /// text.
    /// </summary>
    public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } }
    public string open_area { get; set; }
    public string action_column { get; set; }
}
