/// <summary>
/// Holds one emergency task definition; name and desc are translated through Lang.TranslateFromDb
/// on every read, while durations, cost and icon are returned exactly as stored.
/// </summary>
public class cfg_emergency
{
    public int id { get; set; }//id
    public int qua { get; set; }//品质
    public int pool_type { get; set; }//紧急任务代号
    public int type { get; set; }//类型
    private string _name; public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }//名称
    public long last_ts { get; set; }//持续时间
    public long need_ts { get; set; }//最低完成时间
    private string _desc; public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } }//描述内容
    public string cost_item { get; set; }//消耗道具
    public string icon { get; set; }//任务图标
}
