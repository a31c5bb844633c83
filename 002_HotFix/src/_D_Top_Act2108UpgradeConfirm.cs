/*
 * Confirms a one-tap upgrade. OnShow takes the current module and an AutoSelectLvUpCost, previews
 * the resulting module with its attributes and skill, and lists the modules to be consumed. The
 * upgrade button sends the current module id and the ids of every listed cost module. When the
 * callback runs, it shows a success message and closes the dialog. OnShow must be called before
 * the button is used.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Result of an automatic cost selection: the quality and level the module reaches, and the modules
/// consumed to reach them.
/// </summary>
public class AutoSelectLvUpCost
{
    public int nextQua;
    public int nextLv;
    public List<P_2108ModuleInfo> cost;
}

public class _D_Top_Act2108UpgradeConfirm : Dialog
{
    // 模块列表
    private ListView _listView;
    private _Act2108SelectEquipListItem _curEquip;
    private _Act2108SelectEquipListItem _newEquip;

    // 模块属性与技能
    private JDText _textAttri;
    private JDText _textSkill;

    private Button _btnLvUp;
    private Button _btnClose;
    private int _type;

    private P_2108ModuleInfo _curEquipInfo;
    private AutoSelectLvUpCost _costInfo;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _listView = ListView.Create<_Act2108SelectEquipListItem>(transform.Find("Main/Scroll View"));

        _curEquip = new _Act2108SelectEquipListItem();
        _curEquip.gameObject = transform.Find("Main/BigEquip/Equip1").gameObject;
        _curEquip.OnCreate();

        _newEquip = new _Act2108SelectEquipListItem();
        _newEquip.gameObject = transform.Find("Main/BigEquip/Equip2").gameObject;
        _newEquip.OnCreate();

        _btnClose = transform.Find<Button>("Main/Bg/Close_Button");
        _btnLvUp = transform.Find<Button>("Main/Button/ButtonUpgrade");

        _textAttri = transform.Find<JDText>("Main/BigEquip/Text1/TextAttri");
        _textSkill = transform.Find<JDText>("Main/BigEquip/Text2/TextSkill");
    }

    protected override void OnCreate()
    {
        _btnClose.onClick.AddListener(Close);
        _btnLvUp.onClick.AddListener(() =>
        {
            // Ignores clicks that come before OnShow has set the module.
            if (_curEquipInfo == null)
            {
                return;
            }

            List<int> ids = GetCostIds(_costInfo.cost);
            ActInfo_2108.Instance.UpgradeModule(_curEquipInfo.id, ids, () =>
            {
                MessageManager.Show(Lang.Get("升级成功"));
                Close();
            });
        });
    }

    public void OnShow(P_2108ModuleInfo curInfo, AutoSelectLvUpCost costInfo)
    {
        _curEquipInfo = curInfo;
        _costInfo = costInfo;

        // The preview uses the target quality and level carried by costInfo.
        P_2108ModuleInfo newEquipInfo = ActInfo_2108.Instance.GetLvUpModule(_curEquipInfo, costInfo.nextQua, costInfo.nextLv);
        _curEquip.Refresh(_curEquipInfo, null, null);
        _newEquip.Refresh(newEquipInfo, null, null);
        _textAttri.text = Cfg.Activity2108.GetModuleDesc(newEquipInfo);
        // The skill id comes from the current module but the quality comes from the preview, so
        // the text shows the skill at its upgraded quality.
        cfg_act_2108_equip_skill skill = Cfg.Activity2108.GetModuleSkill(_curEquipInfo.skill_id, newEquipInfo.qua);
        if (skill != null)
        {
            _textSkill.text = Lang.Get("技能：<Color=#00CCFF>{0}</Color>", skill.name);
        }
        else
        {
            _textSkill.text = string.Empty;
        }

        // Cleared first so reopening the dialog doesn't stack rows from an earlier cost list.
        _listView.Clear();
        for (int i = 0; i < _costInfo.cost.Count; i++)
        {
            _listView.AddItem<_Act2108SelectEquipListItem>().Refresh(_costInfo.cost[i], null, null);
        }
    }

    /// <summary>
    /// Maps the modules to their ids in list order; an empty list gives an empty id list.
    /// </summary>
    List<int> GetCostIds(List<P_2108ModuleInfo> selectInfo)
    {
        List<int> costIds = new List<int>();
        for (int i = 0; i < selectInfo.Count; i++)
        {
            costIds.Add(selectInfo[i].id);
        }

        return costIds;
    }
}
