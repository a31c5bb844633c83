/// <summary>
/// Pirate type and level row; name is translated on read, while cost_num and legend_info stay raw.
/// </summary>
public class cfg_legend_pirate
{
    public int pirate_type { get; set; }
    public int pirate_level { get; set; }
    private string _name { get; set; }     public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }
    public string cost_num { get; set; }
    public string legend_info { get; set; }
}
