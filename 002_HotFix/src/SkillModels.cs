using System;

[Serializable]
public class P_Skill {
    public int skill;          //   技能类型 1-反击炮兵掌握
    public int lv;             // 技能等级
}

public class P_SkillLvUp {
    /// <summary>
    /// 升级后这项技能的等级
    /// </summary>
    public int new_lv;
    /// <summary>
    /// 消耗的道具['{"item_id":2000,"quantity":1}']
    /// </summary>
    public string need_items;
}

public class P_GainSkillBook
{
    /// <summary>
    /// 产出的道具【{"item_id":1001,"quantity":1}】
    /// </summary>
    public string get_items;
}

public class P_BuySkillBook
{
    public int gold;
    public string get_items;
}
