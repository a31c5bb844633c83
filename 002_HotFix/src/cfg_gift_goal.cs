/// <summary>
/// Holds one goal gift definition; name and desc are translated on read, contents and both
/// condition columns stay raw strings, and limit_time and refresh_period are plain integers.
/// </summary>
public class cfg_gift_goal
{
    public int id { get; set; }//ID
    private string _name; public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } } //礼包名称
    private string _desc; public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } } //礼包描述
    public string contents { get; set; }//礼包内容
    public string appear_condition { get; set; }//礼包生成条件
    public string finish_condition { get; set; }//礼包通过条件
    public int limit_time { get; set; }//限时
    public int refresh_period { get; set; }//礼包生成刷新最小间隔时间 
}
