public partial class cfg_armed_battle
{
	private string _name;

    public int id { get; set; }
    /// <summary>
    /// Reads return the name translated by Lang.TranslateFromDb, and writes store the raw text.
    /// </summary>
    public string name {get{ return Lang.TranslateFromDb(_name);}set{_name = value;} }
    public int stage { get; set; }
    public string monst { get; set; }
    public string reward1 { get; set; }
    public string reward2 {get; set; }
}
