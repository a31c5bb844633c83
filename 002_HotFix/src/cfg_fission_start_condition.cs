/// <summary>
/// Row whose four properties have private setters, so other classes can only read them.
/// </summary>
public class cfg_fission_start_condition
{
    public int id { get; private set; }//Id
    public int type { get; private set; }//类型
    public string limit { get; private set; }//阈值
    public int count { get; private set; }//次数
}
