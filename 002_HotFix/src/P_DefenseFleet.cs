/// <summary>
/// Defending fleet summary shown for battles: owner name, level and formation totals.
/// </summary>
public class P_DefenseFleet//防御舰队信息。
{
    public string uname;
    public int ulevel;
    public int ship_num;//编队飞机总数。
    public int total_soldier; //编队兵力总和。
}
