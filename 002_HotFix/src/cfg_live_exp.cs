/// <summary>
/// Row linking an exp value and a step to a raw reward string.
/// </summary>
public class cfg_live_exp
{
    public int id { get; set; } // id
    public int exp { get; set; }
    public string reward { get; set; }
    public int step { get; set; }
}
