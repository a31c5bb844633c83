/// <summary>
/// Pairs an id with a translated desc and a raw reward string.
/// </summary>
public class cfg_gift_point
{
    public int id { get; set; }//Id
    public string _desc;
    public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } }//礼包点数说明
    public string reward { get; set; }//点数效果
}
