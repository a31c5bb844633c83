using System.Collections.Generic;

/// <summary>
/// 活动总的配置信息
/// </summary>
public class P_ActivityInfo
{
	/// <summary>
	/// 活动ID 
	/// </summary>
	public int aid;

	/// <summary>
	/// 当前时间 
	/// </summary>
	public long now;

	/// <summary>
	/// 活动开始时间 
	/// </summary>
	public long startts;

	/// <summary>
	/// 活动结束时间 
	/// </summary>
	public long endts;
	
	/// <summary>
	/// 活动状态 
	/// </summary>
	public bool status;
	/// <summary>
	/// 能否领取奖励 
	/// </summary>
	public bool can_get_reward;
	
	/// <summary>
	/// true 表示 一键领取所有奖励(没有选择的必要)
	/// </summary>
	public bool get_all_reward;
	/// <summary>
	/// 扩展值 
	/// </summary>
	public Dictionary<string, object> avalue;

    /// <summary>
    /// 基础活动对应需要领取的奖励
    /// </summary>
    public List<Dictionary<string, string>> rewards;

    /// <summary>
    /// 活动剩余可进入次数 已登录才有效，目前后端默认只有：2109
    /// </summary>
    public int enter_act;

    /// <summary>
    /// 活动是否在进行中
    /// </summary>
    public bool IsDuration()
    {
        // Both ends are inclusive, so the activity counts as running at exactly startts and at
        // exactly endts.
        return now >= startts && now <= endts;
    }

    /// <summary>
    /// 活动是否已经结束
    /// </summary>
    public bool IsEnd()
    {
        // Strictly after endts, so at now == endts the activity still counts as running, not
        // ended.
        return now > endts;
    }

    /// <summary>
    /// 活动倒计时开始通知/还剩1天就是活动开始通知
    /// </summary>
    public bool IsStartNotice()
    {
        // 86400 is one day in seconds, so all timestamps here are in seconds. This stays true once
        // the activity has started and after it ends, so pair it with IsNotStart to mean only the
        // last day before start.
        return now > startts - 86400L;
    }

    /// <summary>
    /// 活动未进行
    /// </summary>
    public bool IsNotStart()
    {
        // Complements IsDuration and IsEnd: for any now, exactly one of the three is true.
        return now < startts;
    }
}

/// <summary>
/// 活动基础表
/// </summary>
public partial class cfg_act
{
	/// <summary>
	/// Stores the raw key; act_title translates it on every get, and the setter stores it without
	/// translating.
	/// </summary>
	private string _act_title;

	/// <summary>
	/// 活动ID 
	/// </summary>
	public int aid {get;set;}

	/// <summary>
	/// 优先级 
	/// </summary>
	public int priority {get;set;}

	/// <summary>
	/// 活动名 
	/// </summary>
	public string act_title {get{ return Lang.TranslateFromDb(_act_title);}set{_act_title = value;} }

	private string _act_desc;
	/// <summary>
	/// 活动描述 
	/// </summary>
	public string act_desc {get{ return Lang.TranslateFromDb(_act_desc);}set{_act_desc = value;} }

	/// <summary>
	/// 是否为常驻活动(比如每日双倍)(1常驻类 不存储表) 
	/// </summary>
	public int no_end {get;set;}

	/// <summary>
	/// 预览针对哪个功能展示活动 
	/// </summary>
	public string show_reward {get;set;}

	/// <summary>
	/// banner图 
	/// </summary>
	public int banner {get;set;}

	private string _pre_act;
	/// <summary>
	/// 相关活动 比如连续充值和每日充值 
	/// </summary>
	public string pre_act {get{ return Lang.TranslateFromDb(_pre_act);}set{_pre_act = value;} }

	/// <summary>
	/// 活动跳转类型 
	/// </summary>
	public int divide {get;set;}

	/// <summary>
	/// icon图 
	/// </summary>
	public string icon {get;set;}

	/// <summary>
	/// 活动颜色 
	/// </summary>
	public int color {get;set;}
}

/// <summary>
/// 海盗商店配置表
/// </summary>
public partial class cfg_act_20001_shop
{
    public int id { get; set; }
    public int step { get; set; }
    public int type { get; set; }
    public int itemid { get; set; }
    public int need_point { get; set; }
    public int need_token { get; set; }
    public int count { get; set; }
    public int count_limit { get; set; }
    public int base_gold { get; set; }
}
