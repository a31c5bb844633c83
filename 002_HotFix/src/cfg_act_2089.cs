public partial class cfg_act_2089
{
    /// <summary>
    /// 编号id 
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 城池等级 
    /// </summary>
    public int max_lv { get; set; }

    /// <summary>
    /// 玩家是否赢得战斗 1-赢|0-输 一般是赢 
    /// </summary>
    public int w_type { get; set; }

    /// <summary>
    /// 区域名称 
    /// </summary>
    private string _name;
    /// <summary>
    /// 区域名称 
    /// </summary>
    public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }

    /// <summary>
    /// 手动计算战斗需要的配置页面 
    /// </summary>
    public int r_lv { get; set; }

    /// <summary>
    /// 空间站变化需要达成的条件？解析为陨石+空间站连接线 
    /// </summary>
    public string condition_planet { get; set; }

    /// <summary>
    /// 空间站变更的图标 
    /// </summary>
    public int condition_shape { get; set; }

    /// <summary>
    /// 赛季期间奖励解析为P_Item 
    /// </summary>
    public string reward_season { get; set; }

    /// <summary>
    /// 非赛季期间奖励，解析为P_Item 
    /// </summary>
    public string reward_nonseason { get; set; }

    //赛季结算直接的所有奖励
    public string basereward { get; set; }
}

public partial class cfg_act_2089_form
{
    /// <summary>
    /// Raw text; the name and desc getters translate their values on each read.
    /// </summary>
    private string _name;
    /// <summary>
    /// 形态名称 
    /// </summary>
    public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }

    /// <summary>
    /// No summary is given; like name, this value is translated on each read.
    /// </summary>
    private string _desc;
    public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } }

    /// <summary>
    /// 殖民地数量 
    /// </summary>
    public int castle_num { get; set; }

    /// <summary>
    /// 形态编号 
    /// </summary>
    public int id { get; set; }

}
