/// <summary>
/// Holds one monster entry per task type and level; only name is translated, on every read, through
/// Lang.TranslateFromDb.
/// </summary>
public class cfg_emergency_urgent_task_map_monst
{
    public int id { get; set; }//id
    public int eid { get; set; }//紧急任务类型
    public int lv { get; set; }//等级
    public int w_type { get; set; }//技能类型
    public int w_lv { get; set; }//技能攻击范围
    private string _name; public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }//名称
    public int monst_num { get; set; }//出现波次
}
