/// <summary>
/// Per-level caps for emergency play, keyed by lv.
/// </summary>
public class cfg_emergency_lv
{
    public int lv { get; set; }//等级
    public int rebel_mid { get; set; }//对应叛军mid
    public int chip_limit { get; set; }//研究芯片作战区AP上限
    public int mission_limit { get; set; }//委托合同上限
}
