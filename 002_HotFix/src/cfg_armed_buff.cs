public partial class cfg_armed_buff
{
	private string _name;
	private string _desc;

    public int id { get; set; }
    /// <summary>
    /// name and desc are translated on every read, while the setters store untranslated text.
    /// </summary>
    public string name {get{ return Lang.TranslateFromDb(_name);}set{_name = value;} }
    public string desc {get{ return Lang.TranslateFromDb(_desc);}set{_desc = value;} }
    public string icon { get; set; }
    public int type { get; set; }
}
