/*
 * Lets the player choose captain equipment for one slot of one equipment set. It shows a grid of
 * free items for that slot with a detail view of the selected item, or a button leading to the
 * equipment factory when there are none. OnShowBySlot stores the slot and set index, and Refresh
 * reuses them whenever CaptEquipRefresh fires. Both read the currently worn id, sort the list,
 * rebuild the grid padded to full rows of four, and switch between the detail view and the factory
 * prompt. Selecting a grid cell raises OnTabSwitch, which passes the cell's id, the worn id, the
 * set index and the slot to the detail view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_SwitchCaptWear : Dialog
{
    RectTransform _content;
    TabBtnHelper _list;
    _SwitchViewCaptEquipItem _equipDetail;
    GameObject _equipDetailObj;
    GameObject _goMake;
    Button _goMakeBtn;

    CaptEquipType _captType;
    int _suitIndex;
    int _equipId;

    public override DialogDestroyPattern DestroyPattern => DialogDestroyPattern.Delay;

    protected override void InitRef()
    {
        _content = transform.Find<RectTransform>("Main_new/List/ScrollViewBag/Viewport/Content");
        _goMake = transform.Find("Main_new/List/GoMake").gameObject;
        _goMakeBtn = transform.Find<Button>("Main_new/List/GoMake");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        // The content's first child serves as the template object the helper is built with.
        _list = new TabBtnHelper(_content, _content.GetChild(0).gameObject);
        _equipDetail = new _SwitchViewCaptEquipItem(transform.Find("Main_new/List/equipDetail"));
        _equipDetailObj = transform.Find("Main_new/List/equipDetail").gameObject;

        AddEvent(EventCenter.Instance.CaptEquipRefresh, Refresh);

        _goMakeBtn.onClick.AddListener(() =>
        {
            // The panel closes before the unlock check, so it is gone even when the factory turns
            // out to be locked.
            Close();

            // 检查建筑解锁
            if (!Singleton<BuildingInfo>.Instance.IsBuildingActive(BuildingTypes.CaptEquipFactory))
            {
                Alert.Ok(Lang.Get("该建筑尚未解锁"));
                return;
            }

            // A factory dialog already on screen is refreshed in place rather than shown again.
            var dialog = DialogManager.GetInstanceOfDialog<_D_CaptEquipFactory>();
            if (dialog != null && dialog.IsShowing)
            {
                dialog.OnShow();
            }
            else
            {
                DialogManager.Show<_D_CaptEquipFactory>().OnShow();
            }
        });

        _list.OnTabSwitch += ShowNewEquipDetail;
    }

    /// <param name="captType">装备的槽位</param>
    /// <param name="suitIndex">当前第几组装备</param>
    public void OnShowBySlot(CaptEquipType captType, int suitIndex)
    {
        _captType = captType;
        _suitIndex = suitIndex;
        _list.ClearCurrentSpId();
        // Both indices are 1-based: set 1 with a slot enum value of 1 reads CommanderWear[0][0]. A
        // stored 0 is what the detail view treats as nothing worn.
        _equipId = Singleton<CaptEquipInfo>.Instance.CommanderWear[suitIndex - 1][(int)captType - 1];

        // 显示获得的装备
        var equipList = Singleton<CaptEquipInfo>.Instance.GetFreeCaptEquipsBySlotSuitIndex(_captType, suitIndex);

        RefreshListView(equipList);
        SetEquipView(equipList);
    }

    /// <summary>
    /// Relies on the slot and set index stored by OnShowBySlot, so it needs that call to have
    /// happened first.
    /// </summary>
    public void Refresh()
    {
        _equipId = Singleton<CaptEquipInfo>.Instance.CommanderWear[_suitIndex - 1][(int)_captType - 1];
        var equipList = Singleton<CaptEquipInfo>.Instance.GetFreeCaptEquipsBySlotSuitIndex(_captType, _suitIndex);

        RefreshListView(equipList);
        SetEquipView(equipList);
    }

    void SetEquipView(List<P_CaptEquip> equipList)
    {
        // An empty list hides the detail view and shows the go-make button instead.
        if (equipList.Count == 0)
        {
            _goMake.SetActive(true);
            _equipDetailObj.SetActive(false);
        }
        else
        {
            _goMake.SetActive(false);
            _equipDetailObj.SetActive(true);
        }
    }

    void RefreshListView(List<P_CaptEquip> equipList)
    {
        SortList(equipList);

        _list.Clear();
        int count;
        // The grid is padded to whole rows of four, with at least one row: 0 items give 4 cells, 5
        // give (5/4+1)*4 = 8, and 8 give 8.
        if (equipList.Count % 4 == 0)
        {
            count = Mathf.Max(4, equipList.Count);
        }
        else
        {
            count = (equipList.Count / 4 + 1) * 4;
        }

        // 填充有装备的格子
        int index = 0;
        for (; index < equipList.Count; index++)
        {
            // Filled cells are keyed by equipment id, so selecting one passes that id on to the
            // detail view.
            _list.AddTab<SwitchEquipItem>(equipList[index].id).Refresh(equipList[index], _equipId);
        }

        // 填充空格子
        for (; index < count; index++)
        {
            // Empty cells are keyed by their position, carry no equipment and report themselves as
            // not selectable.
            _list.AddTab<SwitchEquipItem>(index).Refresh();
        }

        _list.Finish(-1);
    }

    /// <summary>
    /// 装备显示: 当前已装备 → 等级满足 → Qua → 装备ID
    /// </summary>
    void SortList(List<P_CaptEquip> equipList)
    {
        // The worn item comes first, then items whose need_lv the player's level reaches, then
        // lower qua before higher, then lower id. For example, at level 20 an unworn need_lv 10
        // item comes before an unworn need_lv 30 item even if the latter has a lower qua.
        equipList.Sort((a, b) =>
        {
            var c_a = Cfg.CaptEquip.GetData(a.id);
            var c_b = Cfg.CaptEquip.GetData(b.id);
            int level = Singleton<PlayerInfo>.Instance.Info.ulevel;

            if (a.id == _equipId && b.id != _equipId)
            {
                return -1;
            }
            if (a.id != _equipId && b.id == _equipId)
            {
                return 1;
            }

            if (c_a.need_lv <= level && c_b.need_lv > level)
            {
                return -1;
            }
            if (c_a.need_lv > level && c_b.need_lv <= level)
            {
                return 1;
            }

            if (c_a.qua != c_b.qua)
            {
                return c_a.qua - c_b.qua;
            }

            return c_a.id - c_b.id;
        });
    }

    /// <summary>
    /// Only the new id is used, and the old id is ignored.
    /// </summary>
    void ShowNewEquipDetail(int oldId, int newId)
    {
        _equipDetail.Refresh(newId, _equipId, _suitIndex, _captType);
    }
}

/// <summary>
/// One grid cell, showing either an equipment icon with its quality colour, required level and tag,
/// or an empty placeholder.
/// </summary>
class SwitchEquipItem : TabBtnBase
{
    Image _icon;
    Image _qua;
    Image _choose;
    Text _lv;
    GameObject _empty;
    GameObject _prop;
    Button _btn;

    P_CaptEquip _info;
    Text _wearNum;
    Image _tag;

    public override void Awake()
    {
        _empty = transform.Find("Empty").gameObject;
        _prop = transform.Find("Prop").gameObject;
        _icon = transform.Find<Image>("Prop/Img_icon");
        _qua = transform.Find<Image>("Prop/Img_qua");
        _choose = transform.Find<Image>("Prop/Img_choose");
        _tag = transform.Find<Image>("Prop/tag");
        _wearNum = transform.Find<Text>("Prop/tag/Text");
        _lv = transform.Find<Text>("Prop/Text_lv");
    }

    public void Refresh(P_CaptEquip info, int equipId)
    {
        _info = info;
        var test = Cfg.CaptEquip.GetData(info.id);
        _icon.sprite = Cfg.CaptEquip.GetCaptEquipSprite(test);
        _qua.color = _ColorConfig.GetQuaColorHSV(test.qua);
        _lv.text = string.Format(Lang.Get("Lv.{0}"), test.need_lv);
        // The required level is white when the player's level reaches it and otherwise uses
        // quality colour 5.
        if (Uinfo.Instance.Player.Info.ulevel >= test.need_lv)
        {
            _lv.color = Color.white;
        }
        else
        {
            _lv.color = _ColorConfig.GetQuaColor(5);
        }
        _empty.SetActive(false);
        _prop.SetActive(true);


        // Items with index 0 get no tag; others show the current-equipment label when they are the
        // worn id, and their index number otherwise.
        if (info.index == 0)
        {
            _tag.gameObject.SetActive(false);
        }
        else
        {
            _tag.gameObject.SetActive(true);
            // 已经装备
            if (info.id == equipId)
            {
                _wearNum.text = Lang.Get("当前装备");
            }
            else
            {
                _wearNum.text = info.index.ToString();
            }
        }
    }


    public void Refresh()
    {
        _info = null;
        _empty.SetActive(true);
        _prop.SetActive(false);
    }

    /// <summary>
    /// Empty cells have a cleared _info, so they cannot be selected.
    /// </summary>
    public override bool CanBeSelect()
    {
        return _info != null;
    }

    public override void Select()
    {
        _choose.gameObject.SetActive(true);
    }

    public override void Unselect()
    {
        _choose.gameObject.SetActive(false);
    }

    public override Button GetButton()
    {
        // The clickable part is the Prop child, which empty cells hide.
        return transform.Find<Button>("Prop");
    }
}
