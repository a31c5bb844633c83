/*
 * Fills the banner that announces a support fleet arriving. Awake looks up the title text and the
 * two banner variants, each with its own name text. Refresh shows exactly one banner variant and
 * writes the name into it. The first Refresh overload reads the skill and department configs to
 * choose the texts; the second takes them ready-made.
 */
using UnityEngine;
using UnityEngine.UI;

public class SupportSkillTips : JDBehaviour
{
    
    private JDText _textTitle;
    private GameObject _objBanner1;
    private GameObject _objBanner2;
    private JDText _textBanner1;
    private JDText _textBanner2;

    public override void Awake()
    {
        // The child paths must match the banner prefab, or these lookups fail when the component
        // wakes.
        _textTitle = UguiExtension.Find<JDText>(this.transform, "Banner/TextTitle", true);
        
        _objBanner1 = this.transform.Find("Banner/Banner01").gameObject;
        _objBanner2 = this.transform.Find("Banner/Banner02").gameObject;

        _textBanner1 = UguiExtension.Find<JDText>(this.transform, "Banner/Banner01/TextName", true);
        _textBanner2 = UguiExtension.Find<JDText>(this.transform, "Banner/Banner02/TextName", true);
    }

    /// <param name="destId">1 进攻方  2 防守方</param>
    public void Refresh(int destId, int skillId, int skillLv)
    {
        // Only 1 gives the attacker's title; 2, or any other value, gives the defender's.
        if (destId == 1)
        {
            _textTitle.text = Lang.Get("进攻方支援舰队抵达战场");
        }
        else
        {
            _textTitle.text = Lang.Get("防守方支援舰队抵达战场");
        }
        // The skill name comes from the level-specific config. The banner variant comes from the
        // type of the department that owns the skill: a positive type selects Banner01, and zero
        // or below selects Banner02.
        cfg_support_skill skillCfg = Cfg.Department.GetSupportSkillData(skillId, skillLv);
        cfg_department depCfg = Cfg.Department.GetDepartmentData(Cfg.Department.GetDptIdBySkill(skillId));
        if (depCfg.type > 0)
        {
            _objBanner1.SetActive(true);
            _objBanner2.SetActive(false);
            _textBanner1.text = skillCfg.name;
        }
        else
        {
            _objBanner1.SetActive(false);
            _objBanner2.SetActive(true);
            _textBanner2.text = skillCfg.name;
        }
    }

    /// <summary>
    /// The same rule as above, banner 1 for a positive type and banner 2 otherwise, but the title
    /// and banner text are used exactly as passed.
    /// </summary>
    public void Refresh(int destId, int type, string title, string banner)
    {
        _textTitle.text = title;
        if (type > 0)
        {
            _objBanner1.SetActive(true);
            _objBanner2.SetActive(false);
            _textBanner1.text = banner;
        }
        else
        {
            _objBanner1.SetActive(false);
            _objBanner2.SetActive(true);
            _textBanner2.text = banner;
        }
    }

}
