/*
 * Fills a tip panel for one module from Activity2108 config: icon, quality colour, name, attribute
 * text, skill text, one star per level, and up to three skill tip boxes. OnShow positions the
 * panel below the item, fills the fields, then shows the captain skill tips of the module's skill
 * in the boxes and resizes each box. _2108ModuleSkillTipsItem wraps one box and changes its height
 * by however much the description's preferred height differs from the template's.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>_D_Tips_2108ModuleDetail
/// Description: 芯片技能详情
/// </summary>
public class _D_Tips_2108ModuleDetail : TipDialog
{
    private Image _icon;
    private Image _iconQua;
    private List<GameObject> _starList;
    private JDText _textName;
    private JDText _textDesc;
    private JDText _textSkill;
    private RectTransform _TipTransform;
    private List<_2108ModuleSkillTipsItem> _listDescTips;
    
    #region 初始化
    protected override void InitRef()
    {
        _icon = transform.Find<Image>("Tips/Equip/Icon");
        _iconQua = transform.Find<Image>("Tips/Equip/Qua");
        _starList = new List<GameObject>();
        var trans = transform.Find("Tips/Equip/Star");
        // Stars are collected in child order, so SetStar's index i is the i-th child.
        for (int i = 0; i < trans.childCount; i++)
        {
            _starList.Add(trans.GetChild(i).gameObject);
        }
        _textName = transform.Find<JDText>("Tips/Name");
        _textDesc = transform.Find<JDText>("Tips/TextDesc");
        _textSkill = transform.Find<JDText>("Tips/TextSkill");
        _TipTransform = transform.Find<RectTransform>("Tips");
        _listDescTips = new List<_2108ModuleSkillTipsItem>()
        {
            new _2108ModuleSkillTipsItem(transform.Find("Tips/List/Tips1")), 
            new _2108ModuleSkillTipsItem(transform.Find("Tips/List/Tips2")), 
            new _2108ModuleSkillTipsItem(transform.Find("Tips/List/Tips3"))
        };

    }

    protected override void OnCreate()
    {
        base.OnCreate();
    }
    #endregion
    
    public void OnShow(P_2108ModuleInfo info, Vector3 itemPos)
    {
        Direction dir = Direction.Down;
        SetTipPos(itemPos, _TipTransform, dir);
        var data = Cfg.Activity2108.GetModuleData(info.type, info.lv, info.qua);
        _icon.sprite = Cfg.Activity2108.GetModuleIcon(info.type, info.lv, info.qua);
        _iconQua.color = _ColorConfig.GetQuaColorHSV(info.qua);
        _textName.text = data.name;
        _textName.color = _ColorConfig.GetQuaColor(info.qua);
        _textDesc.text = data.attr_desc;
        _textSkill.text = GetSkillDesc(info.skill_id, info.qua);
        SetStar(info.lv);

        // Starts empty, so all boxes hide when the skill config is missing or its skill string is
        // empty.
        int[] tipsList = new int[] { };
        var skillcfg = Cfg.Activity2108.GetModuleSkill(info.skill_id, info.qua);
        if (skillcfg != null)
        {
            if (!String.IsNullOrEmpty(skillcfg.skill))
            {
                tipsList = Cfg.Captain.GetSkillDescTips(skillcfg.captain_skill_id, skillcfg.captain_skill_lv);
            }
        }
        var descCount = _listDescTips.Count;
        // Example: with 2 tip ids, boxes 1 and 2 are shown and box 3 is hidden; ids beyond the
        // third are not displayed.
        for (int i = 0; i < descCount; i++)
        {
            if (tipsList.Length > i)
            {
                _listDescTips[i].Show(tipsList[i]);
            }
            else
            {
                _listDescTips[i].Hide();
            }
        }

        // Resizing is a separate pass that runs after every box's text has been set.
        for (int i = 0; i < descCount; i++)
        {
            _listDescTips[i].RefreshLayout();
        }
    }

    private StringBuilder _sb = new StringBuilder();
    private string GetSkillDesc(int skillId, int qua)
    {
        // The builder is reused between calls, and setting Length to 0 clears the previous text.
        _sb.Length = 0;
        var data = Cfg.Activity2108.GetModuleSkill(skillId, qua);
        if (data == null)
        {
            return String.Empty;
        }
        _sb.Append(Lang.Get("<Color=#00CCFF>技能：{0}</Color>\n", data.name));
        _sb.Append(data.desc);
        
        return _sb.ToString();
    }

    /// <summary>
    /// Example: lv 3 shows the first three stars; a level above the star count shows all of them.
    /// </summary>
    private void SetStar(int lv)
    {
        for (int i = 0; i < _starList.Count; i++)
        {
            _starList[i].SetActive(i < lv);
        }
    }
}

public class _2108ModuleSkillTipsItem
{
    private readonly JDText _textTitle;
    private readonly JDText _textDesc;
    public RectTransform transform { get; private set; }
    public GameObject gameObject => transform.gameObject;
    
    /// <summary>
    /// Captured from the template at construction and used by RefreshLayout as the baseline for
    /// resizing.
    /// </summary>
    private float _tipRootOriginHeight;
    private float _tipDescOriginHeight;

    public _2108ModuleSkillTipsItem(Transform trans)
    {
        transform = trans.GetComponent<RectTransform>();
        _textTitle = transform.Find<JDText>("Text_title");
        _textDesc = transform.Find<JDText>("Text_desc");
        _tipRootOriginHeight = transform.sizeDelta.y;
        _tipDescOriginHeight = _textDesc.preferredHeight;
    }

    public void Show(int tipsId)
    {
        gameObject.SetActive(true);
        var tipsData = Cfg.Captain.GetSkillTipData(tipsId);
        _textTitle.text = tipsData.name;
        _textDesc.text = tipsData.desc;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void RefreshLayout()
    {
        // Example: root height 120, template description 40, new description 70, so the box
        // becomes 120 + 70 - 40 = 150.
        transform.sizeDelta = new Vector2(transform.sizeDelta.x, _tipRootOriginHeight + _textDesc.preferredHeight - _tipDescOriginHeight);
    }
}
