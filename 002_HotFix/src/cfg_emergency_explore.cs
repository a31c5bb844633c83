/// <summary>
/// Pairs an id with a minimum completion time, stored as a long.
/// </summary>
public class cfg_emergency_explore

{
    public int id { get; set; }//Id
    public long need_ts { get; set; }//最低完成时间
}
