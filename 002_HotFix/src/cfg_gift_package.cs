/// <summary>
/// Holds one gift package row; name, desc, review_name and buy_desc are translated on every read,
/// and all other columns are returned as stored.
/// </summary>
public class cfg_gift_package
{
    public int id { get; set; }//礼包Id
    /// <summary>
    /// Public backing field, so readers can take the untranslated name directly and skip
    /// Lang.TranslateFromDb.
    /// </summary>
    public string _name;
    public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } } //礼包名称
    public string _desc;
    /// <summary>
    /// The setter stores each newline character as the two characters '\' and 'n', so the getter
    /// translates that escaped text. A null value makes the Replace call throw.
    /// </summary>
    public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value.Replace("\n", "\\n"); } }//礼包描述
    public int price_gold { get; set; }//现价(钻石)
    public int order { get; set; }//显示顺序
    public int vip_level { get; set; }//VIP等级
    public int limit_time { get; set; }//GM测试用时间，单位小时，正式配0就行了，时间到了强制删推送消息
    public string contents { get; set; }//礼包内容
    private string _review_name; public string review_name { get { return Lang.TranslateFromDb(_review_name); } set { _review_name = value; } }//名称(回顾界面)
    public string present { get; set; }//赠送钻石(回顾界面)
    public int type { get; set; }//礼包类型
    public int interface_type { get; set; }//界面类型
    public string suit_type { get; set; }//舰队类别(只有界面类型为1或2才生效)
    private string _buy_desc; public string buy_desc { get { return Lang.TranslateFromDb(_buy_desc); } set { _buy_desc = value; } }//购买描述
    public int captain_id { get; set; }//舰长Id(界面类型为1时，SHIpId中配置)
    public int code { get; set; }//内购(打标付)的ID标识
    public int step { get; set; }//礼包购买次数(前端检查用)
    public int pay_id { get; set; }//充值ID(主表ID)
    public int page_type { get; set; }//归属页签类型((1=大哥资源福利;2=常伴左右;3=限时活动;4=日常折扣))
    public int original_price { get; set; }//原价（字面意思)
    public int points { get; set; }//点数(对于活动才有)
}
