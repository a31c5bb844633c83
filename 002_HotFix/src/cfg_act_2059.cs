public partial class cfg_act_2059_exchange
{
    public int id { get; set; }

    /// <summary>
    /// The item text stays unparsed in this class, so callers must interpret it themselves.
    /// </summary>
    public string item { get; set; }

    public int limit_times { get; set; }

    public int min_step { get; set; }

    public int max_step { get; set; }

    public int cost_coin { get; set; }


}

public partial class cfg_act_2059_lottery
{
    public int id { get; set; }

    public string item { get; set; }

    /// <summary>
    /// rate_weight is stored as a plain integer, with no range or sign check.
    /// </summary>
    public int rate_weight { get; set; }
}
