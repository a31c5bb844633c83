/// <summary>
/// Maps a tag number to an icon and a name translated on read.
/// </summary>
public class cfg_enhance_tag
{
    public int tag { get; set; }
    public string icon { get; set; }
    private string _name; public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }
}
