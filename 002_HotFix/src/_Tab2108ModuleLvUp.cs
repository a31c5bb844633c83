/*
 * Upgrade tab for the equipped module of one type, which Init sets before the tab is shown.
 * Refresh rebuilds the tab from activity data: the next-level preview with its attributes and
 * skill, the two cost slots, and the unworn modules of that type that match the equipped module's
 * quality and level. Tapping a cell toggles it as the single cost module and refreshes again. The
 * upgrade button sends the selected ids, and the quick button opens the confirm dialog with an
 * automatic selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _Tab2108ModuleLvUp : TabViewBase
{
    private ListView _listView;
    private List<_Act2108ModuleLvUpCost> _costs;

    private _Act2108SelectEquipListItem _newEquip;
    private JDText _textAttri;
    private JDText _textSkill;

    private Button _btnLvUp;
    private Button _btnQuickLvUp;

    private int _type;

    private P_2108ModuleInfo _curEquipInfo;

    /// <summary>
    /// Holds the modules chosen as upgrade cost; OnSelectModuleLvUp keeps at most one, and OnShow
    /// empties it.
    /// </summary>
    private List<P_2108ModuleInfo> _selectInfo = new List<P_2108ModuleInfo>();

    public override void Awake()
    {
        _listView = ListView.Create<_Act2108SelectEquipListItem>(transform.Find("Scroll View"));

        _newEquip = new _Act2108SelectEquipListItem();
        _newEquip.gameObject = transform.Find("BigEquip/Equip").gameObject;
        _newEquip.OnCreate();

        // Two cost slots: the first always shows the equipped module, the second shows the
        // selected cost module or its empty placeholder.
        _costs = new List<_Act2108ModuleLvUpCost>()
        {
            transform.Find("BigEquip/Cost1").gameObject.AddBehaviour<_Act2108ModuleLvUpCost>(),
            transform.Find("BigEquip/Cost2").gameObject.AddBehaviour<_Act2108ModuleLvUpCost>()
        };

        _textAttri = transform.Find<JDText>("BigEquip/TextAttri/Text");
        _textSkill = transform.Find<JDText>("BigEquip/TextSkill/Text");

        _btnLvUp = transform.Find<Button>("Button/BtnLvUp");
        _btnQuickLvUp = transform.Find<Button>("Button/BtnQuickLvUp");

        _btnLvUp.onClick.AddListener(() =>
        {
            if (_curEquipInfo == null)
            {
                return;
            }

            // An upgrade needs at least one cost module, so with none selected an alert is shown
            // instead.
            if (_selectInfo.Count == 0)
            {
                Alert.Ok(Lang.Get("请选择消耗的导航信标"));
                return;
            }

            ActInfo_2108.Instance.UpgradeModule(_curEquipInfo.id, GetCostIds(_selectInfo), () =>
            {
                MessageManager.Show(Lang.Get("升级成功"));
            });
        });

        _btnQuickLvUp.onClick.AddListener(() =>
        {
            if (_curEquipInfo == null)
            {
                return;
            }

            // A null result means no automatic selection is available, so an alert is shown
            // instead of the confirm dialog.
            AutoSelectLvUpCost autoSelect = GetAutoSelect();
            if (autoSelect == null)
            {
                Alert.Ok(Lang.Get("导航信标不足，无法进行一键升星"));
                return;
            }

            DialogManager.Show<_D_Top_Act2108UpgradeConfirm>().OnShow(_curEquipInfo, autoSelect);
        });
    }

    List<int> GetCostIds(List<P_2108ModuleInfo> selectInfo)
    {
        List<int> costIds = new List<int>();
        for (int i = 0; i < selectInfo.Count; i++)
        {
            costIds.Add(selectInfo[i].id);
        }

        return costIds;
    }

    /// <summary>
    /// Must be called before OnShow; the type filters the list and decides which equipped module is
    /// upgraded.
    /// </summary>
    public void Init(int type)
    {
        _type = type;
    }

    public override void OnShow()
    {
        _selectInfo.Clear();
        Refresh();
    }

    private void Refresh()
    {
        _listView.Clear();

        // 获取所有模块
        List<P_2108ModuleInfo> allModules = ActInfo_2108.Instance.ModuleInfo;
        // 按照部位、穿戴、品质、等级、id排序
        allModules.Sort((a, b) =>
        {
            // Worn modules sort before unworn ones, then higher quality before lower, then higher
            // level before lower, with ascending id breaking ties. For example, two unworn
            // quality-3 modules of one type at levels 2 and 5 put level 5 first. The list from
            // ModuleInfo is sorted in place.
            if (a.type != b.type)
            {
                return a.type.CompareTo(b.type);
            }

            if (a.worn != b.worn)
            {
                return b.worn.CompareTo(a.worn);
            }

            if (a.qua != b.qua)
            {
                return b.qua.CompareTo(a.qua);
            }

            if (a.lv != b.lv)
            {
                return b.lv.CompareTo(a.lv);
            }

            return a.id.CompareTo(b.id);
        });

        P_2108ModuleInfo curEquipInfo = GetCurEquipModule();
        _curEquipInfo = curEquipInfo;

        P_2108ModuleInfo newEquipInfo = ActInfo_2108.Instance.GetLvUpModule(curEquipInfo);
        _newEquip.Refresh(newEquipInfo, null, null);
        _textAttri.text = Cfg.Activity2108.GetModuleDesc(newEquipInfo);
        cfg_act_2108_equip_skill skill = Cfg.Activity2108.GetModuleSkill(_curEquipInfo.skill_id, newEquipInfo.qua);
        if (skill != null)
        {
            _textSkill.text = Lang.Get("技能：<Color=#00CCFF>{0}</Color>", skill.name);
        }
        else
        {
            _textSkill.text = string.Empty;
        }

        _costs[0].Refresh(curEquipInfo);
        _costs[1].Refresh(_selectInfo.Count > 0 ? _selectInfo[0] : null);

        for (int i = 0; i < allModules.Count; i++)
        {
            P_2108ModuleInfo module = allModules[i];
            // Only unworn modules of this tab's type are offered; with no equipped module, the
            // quality and level filter below is skipped.
            if (module.type == _type && module.worn <= 0)
            {
                // 品质或等级不同的不能选中
                if (curEquipInfo != null && (module.qua != curEquipInfo.qua || module.lv != curEquipInfo.lv))
                {
                    continue;
                }

                // Each cell highlights itself when it is in _selectInfo and reports taps back to
                // OnSelectModuleLvUp.
                _listView.AddItem<_Act2108SelectEquipListItem>().Refresh(module, _selectInfo, moduleInfo => { OnSelectModuleLvUp(moduleInfo); });
            }
        }

        _btnLvUp.interactable = _selectInfo.Count > 0;
        _btnQuickLvUp.interactable = GetAutoSelect() != null;
    }

    private void OnSelectModuleLvUp(P_2108ModuleInfo info)
    {
        // Tapping the selected module deselects it, while tapping another replaces the selection,
        // so picking A then B leaves only B.
        if (_selectInfo.Contains(info))
        {
            _selectInfo.Remove(info);
        }
        else
        {
            P_2108ModuleInfo curEquip = ActInfo_2108.Instance.GetCurEquipModule(_type);
            _selectInfo.Clear();

            // For example, a current value of 10 plus a cost value of 5 against a need of 15
            // passes the check. The button then depends on the module being below the maximum
            // level or the maximum quality.
            int curValue = Cfg.Activity2108.GetModuleValue(curEquip.qua, curEquip.lv);
            int costValue = Cfg.Activity2108.GetModulesValue(_selectInfo) + Cfg.Activity2108.GetModuleValue(info.qua, info.lv);

            int needValue = Cfg.Activity2108.GetLvUpCost(curEquip.qua, curEquip.lv);

            // 判断消耗值是否已经满足升星
            if (costValue + curValue >= needValue)
            {
                // 是否已经满星满级
                bool ableUpgrade = curEquip.lv < Cfg.Activity2108.MaxModuleLv || curEquip.qua < Cfg.Activity2108.MaxModuleQua;
                _btnLvUp.interactable = ableUpgrade;
            }

            _selectInfo.Add(info);
        }

        // Rebuilds the tab so the highlights, the cost slot and the buttons follow the new
        // selection.
        Refresh();
    }

    // 获取当前装备的模块
    private P_2108ModuleInfo GetCurEquipModule()
    {
        return ActInfo_2108.Instance.GetCurEquipModule(_type);
    }

    public AutoSelectLvUpCost GetAutoSelect()
    {
        return ActInfo_2108.Instance.GetAutoSelect(_type);
    }
}
