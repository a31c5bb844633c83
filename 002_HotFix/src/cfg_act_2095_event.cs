/// <summary>
/// 自动行军事件配置
/// </summary>
public partial class cfg_act_2095_event
{
    /// <summary>
    /// 事件ID
    /// </summary>
    public int e_id { get; set; }

    /// <summary>
    /// 事件名
    /// </summary>
    private string _e_name;
    /// <summary>
    /// 事件名
    /// </summary>
    public string e_name { get { return Lang.TranslateFromDb(_e_name); } set { _e_name = value; } }

    /// <summary>
    /// 事件类型
    /// </summary>
    public int e_type { get; set; }

    /// <summary>
    /// 事件图标
    /// </summary>
    public int icon { get; set; }

    /// <summary>
    /// 描述
    /// </summary>
    private string _desc;
    /// <summary>
    /// 描述
    /// </summary>
    public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } }

    /// <summary>
    /// 范围
    /// </summary>
    public int range { get; set; }

    /// <summary>
    /// 战力
    /// </summary>
    public int fight { get; set; }
    /// <summary>
    /// 权重奖励
    /// </summary>
    public string weight_reward { get; set; }
    /// <summary>
    /// 概率性奖励
    /// </summary>
    public string rand_reward { get; set; }
}
