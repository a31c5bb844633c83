/// <summary>
/// Map event entry data; an aid of 0 is treated as no event.
/// </summary>
public class P_MapActInfo
{
    public int aid;
    //ACT_ID，活动id
    public long startts;
    //开始时间
    public long endts;
    //结束时间
}
