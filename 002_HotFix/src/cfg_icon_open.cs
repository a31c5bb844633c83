/// <summary>
/// Plain row of area, user level, mission and step numbers.
/// </summary>
public class cfg_icon_open
{
    public int id { get; set; }

    public int area { get; set; }

    public int user_lv { get; set; }

    public int mission_id { get; set; }

    public int open_step { get; set; }
}
