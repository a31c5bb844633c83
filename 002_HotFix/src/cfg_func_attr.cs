/// <summary>
/// Plain name and value string pair with no translation.
/// </summary>
public class cfg_func_attr
{
    public string name { get; set; }
    public string value { get; set; }
}
