public partial class cfg_act_2108_equip_suit
{
    private string _desc;

    /// <summary>
    /// 装备品质
    /// </summary>
    public int qua { get; set; }

    /// <summary>
    /// 套装等级
    /// </summary>
    public int lv { get; set; }

    /// <summary>
    /// 部队技能「叠加」生效的必要条件
    /// 进军伤害+${invasion_atk}%，当前进军伤害+x%
    /// </summary>
    public string action_ids { get; set; }

    /// <summary>
    /// 描述
    /// </summary>
    public string desc
    {
        get
        {
            // desc_params must not be null. Each comma-separated piece fills one placeholder, for
            // example "1,2" gives {0}=1 and {1}=2.
            string[] param = desc_params.Split(',');
            string descInCfg = Lang.TranslateFromDb(_desc);
            // Passing the strings as object[] makes each one a separate format argument.
            object[] paramObj = param;
            // Throws FormatException if the text uses a placeholder index past the number of
            // params.
            return string.Format(descInCfg, paramObj);
        }
        set { _desc = value; }
    }

    /// <summary>
    /// 描述的参数，目前是Buff类型，客户端要配置好对应的范围
    /// 1,2
    /// </summary>
	public string desc_params { get; set; }
}
