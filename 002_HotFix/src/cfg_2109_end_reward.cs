public partial class cfg_2109_end_reward
{
    /// <summary>
    /// step, week and do_num are plain integers, with no check on their range here.
    /// </summary>
    public int step { get; set; }
    public int week { get; set; }
    public int do_num { get; set; }
    /// <summary>
    /// This reward column stays the raw configured string, and nothing in this class parses it.
    /// </summary>
    public string reward { get; set; }
}
