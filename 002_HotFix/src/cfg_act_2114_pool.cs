/// <summary>
/// 2114 宝物殿 宝物池
/// </summary>
public class cfg_act_2114_pool
{
    public int id { get; set; }
    public string items { get; set; }

    public int big_prize { get; set; }
    /// <summary>
    /// canGet and isBest are public fields, kept apart from the configured properties.
    /// </summary>
    public bool canGet;
    public bool isBest;
}
