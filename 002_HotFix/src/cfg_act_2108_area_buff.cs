public partial class cfg_act_2108_area_buff
{
    public int id { get; set; }
    public int step { get; set; }
    public string skill_id { get; set; }
    /// <summary>
    /// skill_desc and attr_desc return their stored text directly, with no call to
    /// Lang.TranslateFromDb.
    /// </summary>
    public string skill_desc { get; set; }
    public string attribute { get; set; }
    public string attr_desc { get; set; }

    public string eff_area { get; set; }
    /// <summary>
    /// is_percentage is a string rather than a bool or an int, so callers have to compare its text.
    /// </summary>
    public string is_percentage { get; set; }
}
