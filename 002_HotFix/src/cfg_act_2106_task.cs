public partial class cfg_act_2106_task
{
    public int tid { get; set; }
    public int lv { get; set; }
    private string _name;
    /// <summary>
    /// name is translated through Lang.TranslateFromDb on every read, and the setter stores the
    /// untranslated value as given.
    /// </summary>
    public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }
    public string reward { get; set; }
    public int mission_group { get; set; }
    public int is_main_mission { get; set; }
    public string guide { get; set; }

}
