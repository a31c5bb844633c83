/// <summary>
/// Plain row of index, min, max, count and ulv numbers.
/// </summary>
public class cfg_fake_help
{
    public int index { get; set; }

    public int min { get; set; }

    public int max { get; set; }

    public int count { get; set; }

    public int ulv { get; set; }
}
