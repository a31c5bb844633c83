/// <summary>
/// One config row in which next_num is a plain field, unlike its three properties.
/// </summary>
public class cfg_act_2109_state_key_submit
{
    public int submit_num { get; set; }
    public int state_point_ratio { get; set; }
    public int submit_person_num { get; set; }
    public int next_num;//用作临时记录
}
