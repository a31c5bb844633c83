/// <summary>
/// Chat title row whose tips and title are stored in private auto-properties and translated on
/// every read; icons and outline are raw strings.
/// </summary>
public class cfg_item_chat_title
{
    public int id { get; set; }
    public int limit_ts { get; set; }
    private string _tips { get; set; }     public string tips { get { return Lang.TranslateFromDb(_tips); } set { _tips = value; } }
    private string _title { get; set; }    public string title { get { return Lang.TranslateFromDb(_title); } set { _title = value; } }
    public string icon1 { get; set; }
    public string icon2 { get; set; }
    public string outline { get; set; }
}
