/// <summary>
/// One path entry; title, desc and btn_desc are translated on read, and their public backing fields
/// give the untranslated text. Conditions, guide and path_can_get stay raw strings for other code
/// to interpret.
/// </summary>
public class cfg_item_path
{
    public int pid { get; set; }//Id
    public string _title;
    public string title { get { return Lang.TranslateFromDb(_title); } set { _title = value; } }
    public string _desc;
    public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } }
    public string _btn_desc;
    public string btn_desc { get { return Lang.TranslateFromDb(_btn_desc); } set { _btn_desc = value; } }
    public string icon { get; set; }
    public string appear_condition { get; set; }//出现条件
    public string guide { get; set; }//跳转对象
    public int priority { get; set; }//优先级
    public string path_can_get { get; set; }//途径是否有效
    public int btn_color { get; set; }//按钮颜色
}
