/*
 * Renders one module card: icon, quality tint, one star per level, and optionally the name,
 * attributes, skill and a selection highlight. OnCreate must run first to find the children and
 * hook the select button. Each Refresh then swaps in the module and the callback that the button
 * reports, so one cell can be reused. Optional parts are null-checked, so the same class serves
 * list rows, cost slots and the large preview.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

internal class _Act2108SelectEquipListItem : ListItem
{
    private Image _icon;
    private Image _iconQua;
    private Button _btn;
    /// <summary>
    /// Holds every child of Star in sibling order; SetStar lights a prefix of this list.
    /// </summary>
    private List<GameObject> _starList;

    private GameObject _objSelect;

    // 模块名和属性值
    private JDText _textName;
    private JDText _textAttri;

    // 技能
    private GameObject _objSkill;
    private JDText _textSkillName;
    private Button _btnCheck;

    private P_2108ModuleInfo _info;
    private Action<P_2108ModuleInfo> _selectCallback;

    public override void OnCreate()
    {
        _btn = transform.Find<Button>("ButtonSelect", false);
        _icon = transform.FindImage("Icon");
        _iconQua = transform.FindImage("Qua");
        _starList = new List<GameObject>();
        _objSelect = transform.Find<GameObject>("Select", false);
        Transform starRoot = transform.Find("Star");
        for (int i = 0; i < starRoot.childCount; i++)
        {
            _starList.Add(starRoot.GetChild(i).gameObject);
        }
        
        _textName = transform.Find<JDText>("Name", false);
        _textAttri = transform.Find<JDText>("TextAttri", false);
        
        _objSkill = transform.Find<GameObject>("Skill", false);
        _textSkillName = transform.Find<JDText>("Skill/TextSkill", false);
        _btnCheck = transform.Find<Button>("Skill/ButtonTips", false);

        if (_btn != null)
        {
            // The listener reads _info and _selectCallback when the click happens, so it follows
            // the latest Refresh; a null callback makes the click do nothing.
            _btn.onClick.AddListener(() => { _selectCallback?.Invoke(_info); });
        }
    }

    public void Refresh(P_2108ModuleInfo info, List<P_2108ModuleInfo> selectInfo, Action<P_2108ModuleInfo> selectCallback)
    {
        _info = info;
        _selectCallback = selectCallback;

        _icon.sprite = Cfg.Activity2108.GetModuleIcon(info.type, info.lv, info.qua);
        _iconQua.color = _ColorConfig.GetQuaColorHSV(info.qua);

        SetStar(_info.lv);

        if (_objSelect != null)
        {
            // The cell is highlighted only when the caller's list contains this module by
            // List.Contains; a null list means no highlight.
            _objSelect.SetActive(selectInfo != null && selectInfo.Contains(info));
        }
        
        if (_textName != null)
        {
            _textName.text = Cfg.Activity2108.GetModuleName(_info);
            _textName.color = _ColorConfig.GetQuaColor(_info.qua);
        }

        if (_textAttri != null)
        {
            _textAttri.text = Cfg.Activity2108.GetModuleDesc(_info);
        }
        
        if (_objSkill != null)
        {
            // Cleared first so a reused cell doesn't keep the previous module's skill name.
            _textSkillName.text = "";
            cfg_act_2108_equip_skill skill = Cfg.Activity2108.GetModuleSkill(_info.skill_id, _info.qua);
            if (skill != null)
            {
                _textSkillName.text = skill.name;
            }
            else
            {
                return;
            }

            if (_btnCheck != null)
            {
                // The previous listener is removed on each Refresh, so a reused cell keeps only one.
                _btnCheck.onClick.RemoveAllListeners();
                _btnCheck.onClick.AddListener(() =>
                { 
                    DialogManager.Show<_D_Tips_2108ModuleDetail>().OnShow(_info, _btnCheck.transform.position); 
                });
            }
        }
    }

    /// <summary>
    /// Shows the first lv stars and hides the rest. For example, lv 3 with five star children
    /// lights indices 0 to 2; lv 0 hides all, and a level above the child count lights all.
    /// </summary>
    private void SetStar(int lv)
    {
        for (int i = 0; i < _starList.Count; i++)
        {
            _starList[i].SetActive(i < lv);
        }
    }
}
