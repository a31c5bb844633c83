/// <summary>
/// Throne hall config row; name, monster_name and desc return their stored text after
/// Lang.TranslateFromDb, next to a type, param and the monster id, count and level shown.
/// </summary>
public class cfg_thronehall
{
    public int id { get; set; }

    /// <summary>
    /// The raw fields are public auto-properties, so reading _name or _monster_name directly gives
    /// the untranslated text, and setting name writes into them.
    /// </summary>
    public string _name { get; set; }
    public string name
    {
        get { return Lang.TranslateFromDb(_name); }
        set { _name = value; }
    }

    public string _monster_name { get; set; }
    public string monster_name
    {
        get { return Lang.TranslateFromDb(_monster_name); }
        set { _monster_name = value; }
    }

    private string _desc;

    public string desc
    {
        get { return Lang.TranslateFromDb(_desc); }
        set { _desc = value; }
    }

    public int type { get; set; }

    public int param { get; set; }

    /// <summary>
    /// monster
    /// </summary>
    public int monster_id { get; set; }

    /// <summary>
    /// 显示的怪物数量
    /// </summary>
    public int monster_num { get; set; }

    /// <summary>
    /// u_lv 显示的怪等级
    /// </summary>
    public int monster_lv { get; set; }
}
