/*
 * Holds one equipment-skill row whose name and description fall back to a captain skill's text
 * when their own text is empty. The skill column is in id|lv form. _InitCaptainSkill parses it
 * lazily the first time either fallback is needed. That one call fills both captain_skill fields
 * and both cached captain texts at once.
 */
using System.Linq;

public partial class cfg_act_2108_equip_skill
{
    /// <summary>
    /// captain_skill_id and captain_skill_lv stay zero until a fallback read of name or desc runs
    /// _InitCaptainSkill.
    /// </summary>
    public int captain_skill_id;
    public int captain_skill_lv;

    private string _desc;
    private string _name;
    private string _captainSkillName;
    private string _captainSkillDesc;

    /// <summary>
    /// 描述 
    /// </summary>
    public string desc {
        get
        {
            // When the row has its own text, that text wins and is translated; the fallback text
            // from Cfg.Captain is returned without translation.
            if (string.IsNullOrEmpty(_desc))
            {
                // The parse runs only while the cached text is still empty, so an empty lookup
                // result makes it run again on later reads.
                if (string.IsNullOrEmpty(_captainSkillDesc))
                {
                    _InitCaptainSkill();
                }
                return _captainSkillDesc;
            }
            return Lang.TranslateFromDb(_desc);
        }
        set { _desc = value; }
    }

    /// <summary>
    /// 对应的装备类型
    /// </summary>
    public int equip_type { get; set; }

    /// <summary>
    /// 图标 
    /// </summary>
    public string icon { get; set; }

    public int id { get; set; }

    /// <summary>
    /// 军贸参数 
    /// </summary>
    public string march_skill_param { get; set; }

    /// <summary>
    /// 名字 
    /// </summary>
    public string name {
        get
        {
            if (string.IsNullOrEmpty(_name))
            {
                if (string.IsNullOrEmpty(_captainSkillName))
                {
                    _InitCaptainSkill();
                }
                return _captainSkillName;
            }
            return Lang.TranslateFromDb(_name);
        }
        set { _name = value; } }

    /// <summary>
    /// 需要将领数量 
    /// </summary>
    public string need_march { get; set; }

    /// <summary>
    /// 品质 
    /// </summary>
    public int qua { get; set; }

    /// <summary>
    /// 形式为 id|lv
    /// </summary>
    public string skill { get; set; }


    private void _InitCaptainSkill()
    {
        // For "1203|4", arr becomes [1203, 4]. A missing second part, non-numeric text or a null
        // skill makes this line throw, and any extra parts are ignored.
        int[] arr = skill.Split('|').Select(int.Parse).ToArray();
        captain_skill_id = arr[0];
        captain_skill_lv = arr[1];
        _captainSkillName = Cfg.Captain.GetSkillName(captain_skill_id);
        _captainSkillDesc = Cfg.Captain.GetSkillDesc(captain_skill_id, captain_skill_lv);
    }
}
