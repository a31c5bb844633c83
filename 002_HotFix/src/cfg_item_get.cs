/// <summary>
/// Maps an id to a raw path string and an icon.
/// </summary>
public class cfg_item_get
{
    public int id { get; set; }
    public string path { get; set; }
    public string icon { get; set; }
}
