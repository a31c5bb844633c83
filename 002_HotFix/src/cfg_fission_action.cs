/// <summary>
/// Holds one action row; only tips is translated on read, while conditions, actions and action_tips
/// remain raw strings.
/// </summary>
public class cfg_fission_action
{
    public int id { get; set; }//Id
    public int type { get; set; }//参与组
    public string action_condition { get; set; }//条件满足开始计时行为
    public string effect_condition { get; set; }//离子能生效条件
    public string actions { get; set; }//离子能
    private string _tips; public string tips { get { return Lang.TranslateFromDb(_tips); } set { _tips = value; } }//描述
    public string action_tips { get; set; }//触发描述
}
