/// <summary>
/// Help entry whose title and desc are translated only when non-empty; null or empty values are
/// returned as stored.
/// </summary>
public class cfg_help
{
    public int id { get; set; }
    private string _title;
    public string title { get { if (!string.IsNullOrEmpty(_title)) { return Lang.TranslateFromDb(_title); } else { return _title; } } set { _title = value; } }
    private string _desc; 
    public string desc { get { if (!string.IsNullOrEmpty(_desc)) { return Lang.TranslateFromDb(_desc); } else { return _desc; } } set { _desc = value; } }
    public int type { get; set; }
}
