/// <summary>
/// Language row with a code, an auto_trans flag and a translated name.
/// </summary>
public class cfg_lang_translate
{
    public int id { get; set; }
    public string lang_code { get; set; }
    public bool auto_trans { get; set; }
    public string _name;
    public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }
}
