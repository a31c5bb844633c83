public partial class cfg_act_2081_support
{
    /// <summary>
    /// ID
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 1.大将 2.装备
    /// </summary>
    public int type { get; set; }

    /// <summary>
    /// 名称
    /// </summary>
    private string _name;
    /// <summary>
    /// 名称
    /// </summary>
    public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }

    /// <summary>
    /// 技能描述
    /// </summary>
    private string _skill_desc;
    /// <summary>
    /// 技能描述
    /// </summary>
    public string skill_desc { get { return Lang.TranslateFromDb(_skill_desc); } set { _skill_desc = value; } }

    /// <summary>
    /// 解锁道具
    /// </summary>
    public string unlock_item { get; set; }

    /// <summary>
    /// 道具礼包图标
    /// </summary>
    public string icon { get; set; }

}

//武器类型配置
public class cfg_act_2081_support_arms
{
    /// <summary>
    /// 类型 备用字段
    /// </summary>
    public int type { get; set; }

    /// <summary>
    /// 等级
    /// </summary>
    public int lv { get; set; }

    /// <summary>
    /// 解锁技能ID
    /// </summary>
    public string skills { get; set; }

    /// <summary>
    /// 解锁部队技能
    /// </summary>
    public string support_skills { get; set; }

    /// <summary>
    /// 属性加成
    /// </summary>
    public string attribute { get; set; }

    /// <summary>
    /// 解锁部队技能描述
    /// </summary>
    private string _desc_skills;
    /// <summary>
    /// 解锁部队技能描述
    /// </summary>
    public string desc_skills { get { return Lang.TranslateFromDb(_desc_skills); } set { _desc_skills = value; } }

    /// <summary>
    /// 解锁部队技能
    /// </summary>
    private string _skill_name;
    /// <summary>
    /// 解锁部队技能
    /// </summary>
    public string skill_name { get { return Lang.TranslateFromDb(_skill_name); } set { _skill_name = value; } }

    /// <summary>
    /// 是否是属性加成
    /// </summary>
    public string is_percentage { get; set; }

    /// <summary>
    /// 强化道具
    /// </summary>
    public string enhance_item { get; set; }

    /// <summary>
    /// 武器描述
    /// </summary>
    public string desc_count { get; set; }
}

/// <summary>
/// 奖励配置
/// </summary>
public class cfg_act_2081_reward
{
    public int id { get; set; }
    public string reward { get; set; }
    public int step { get; set; }
    public string cost { get; set; }
    public int max_time { get; set; }
}

/// <summary>
/// 任务配置
/// </summary>
public class cfg_act_2081_task
{
    /// <summary>
    /// 任务ID
    /// </summary>
    public int tid { get; set; }

    /// <summary>
    /// Raw text; name translates it on each read, and the setter stores it untranslated.
    /// </summary>
    private string _name;
    /// <summary>
    /// 任务名称
    /// </summary>
    public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }

    /// <summary>
    /// 任务组
    /// </summary>
    public int mission_group { get; set; }

    /// <summary>
    /// 任务完成需要检测的内容
    /// </summary>
    public string mission_finish { get; set; }

    /// <summary>
    /// 奖励
    /// </summary>
    public string reward { get; set; }

    /// <summary>
    /// 完成次数
    /// </summary>
    public int need_count { get; set; }
}
