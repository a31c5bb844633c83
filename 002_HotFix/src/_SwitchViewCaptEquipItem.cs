/*
 * Drives the detail pane for one captain equipment item: its icon, quality colours, slot name,
 * required level, stat list and worn tag. It also holds an upgrade button and a button that puts
 * the item on, replaces the worn item or takes it off. The constructor binds the widgets and wires
 * the buttons once. Refresh must run before any click, because the handlers read the _data,
 * _equipedId, _suitIndex and _slot it stores. The button labels and sprites come from comparing
 * the shown item with the worn id. SwitchViewCaptDescItem lays out one stat row, fits its height
 * to the text and sets its background opacity.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _SwitchViewCaptEquipItem : BindTransform
{
    Image _icon;
    Image _qua;
    Text _name;
    Text _desc;
    Text _needLv;
    RectTransform _desc2;
    ListView _descList;
    Button _btnLvUp;
    Button _btnReplace;
    Button _btnDown;
    Text _upText;
    Text _repalce;
    Image _state;
    Text _note;

    cfg_commander_equip _data;
    int _equipedId;
    int _suitIndex;
    CaptEquipType _slot;

    public _SwitchViewCaptEquipItem(Transform trans) : base(trans)
    {
        _icon = transform.Find<Image>("Icon/Img_icon");
        _qua = transform.Find<Image>("Icon/Img_qua");
        _name = transform.Find<Text>("Text_name");
        _desc = transform.Find<Text>("Text_desc");
        _needLv = transform.Find<Text>("Text_needLv");
        _desc2 = transform.Find<RectTransform>("DescRect");
        _btnLvUp = transform.Find<Button>("Layout/Btn_lvUp");
        _btnReplace = transform.Find<Button>("Layout/Btn_replace");
        _upText = transform.Find<Text>("Layout/Btn_lvUp/Text");
        _repalce = transform.Find<Text>("Layout/Btn_replace/Text");
        _state = transform.Find<Image>("state");
        _note = transform.Find<Text>("state/Text_state");
        // btn
        _btnLvUp.onClick.AddListener(() =>
        {
            // Closing the switch panel is deferred to the next frame, while the reform dialog
            // opens right away for the next-quality version of the shown item.
            _Scheduler.Instance.PerformInNextFrame(() =>
            {
                var dialog = DialogManager.GetInstanceOfDialog<_D_Top_SwitchCaptWear>();
                if (dialog.IsShowing)
                {
                    dialog.Close();
                }
            });
            DialogManager.Show<_D_CaptEquipReform>().OnShow(Cfg.CaptEquip.GetNextQuaCdrEquip(_data));
        });
        _btnReplace.onClick.AddListener(() =>
        {
            // When the shown item is the worn one, the button takes it off; otherwise it puts the
            // shown item on in place of the worn id, which may be 0.
            if (_equipedId == _data.id)
            {
                // 卸下
                Singleton<CaptEquipInfo>.Instance.TakeOffCaptEquip(_suitIndex, _data.slotType, _data.id, () =>
                {
                    MessageManager.Show(Lang.Get("卸下装备成功"));
                });
            }
            else
            {
                Singleton<CaptEquipInfo>.Instance.PutOnCaptEquip(_suitIndex, _slot, _equipedId, _data.id, () =>
                {
                    MessageManager.Show(Lang.Get("更换装备成功"));
                });
            }
        }
        );
        _descList = ListView.Create<CaptDescItem>(_desc2);
    }

    /// <param name="eid">equipId 点击的装备ID</param>
    /// <param name="equipId">equipId 已装备的ID</param>
    /// <param name="suitIndex">第几套装备</param>
    /// <param name="slot">稍微无用的数据，需要一个CaptEquipType传值</param>
    public void Refresh(int eid, int equipId, int suitIndex, CaptEquipType slot)
    {
        // The button handlers read these fields later, so they must match the item currently on
        // screen.
        _equipedId = equipId;
        _suitIndex = suitIndex;
        _slot = slot;

        _data = Cfg.CaptEquip.GetData(eid);
        _icon.sprite = Cfg.CaptEquip.GetCaptEquipSprite(_data);
        _qua.color = _ColorConfig.GetQuaColorHSV(_data.qua);
        _name.text = _data.e_name;
        _name.color = _ColorConfig.GetQuaColor(_data.qua);
        _desc.text = string.Format("[{0}]", Cfg.CaptEquip.GetCaptEquipSlotName(_data.slotType));
        _desc.color = _ColorConfig.GetQuaColor(_data.qua);
        _needLv.text = string.Format(Lang.Get("穿戴等级：{0}"), _data.need_lv);
        // The required level uses quality colour 2 when the player reaches it and quality colour 5
        // otherwise.
        if (Uinfo.Instance.Player.Info.ulevel >= _data.need_lv)
        {
            _needLv.color = _ColorConfig.GetQuaColor(2);
        }
        else
        {
            _needLv.color = _ColorConfig.GetQuaColor(5);
        }

        RefreshTag(equipId);
        RefreshDesc();

        RefreshBtnState();
    }

    void RefreshBtnState()
    {
        // 强化
        if (_data.qua >= Singleton<CaptEquipInfo>.Instance.MaxQua())
        {
            _btnLvUp.gameObject.SetActive(false);
        }
        else if (Cfg.CaptEquip.IsGiftEquip(_data.id))
        {
            _btnLvUp.gameObject.SetActive(false);
        }
        else
        {
            _btnLvUp.gameObject.SetActive(true);
            _upText.text = Lang.Get("升级");
            _btnLvUp.enabled = true;
            _btnLvUp.image.sprite = SpriteConfig.GetBtnSprite(BtnType.Green);
        }

        // 穿戴
        if (_equipedId == 0)
        {
            _repalce.text = Lang.Get("装备_[动词]_");
            _btnReplace.image.sprite = SpriteConfig.GetBtnSprite(BtnType.Yellow);
        }
        else if (_equipedId == _data.id)
        {
            _repalce.text = Lang.Get("卸下");
            _btnReplace.image.sprite = SpriteConfig.GetBtnSprite(BtnType.Red);
        }
        else
        {
            _repalce.text = Lang.Get("替换");
            _btnReplace.image.sprite = SpriteConfig.GetBtnSprite(BtnType.Yellow);
        }
    }

    // 右侧属性表
    void RefreshDesc()
    {
        _descList.Clear();
        // Names and values are paired by position, so desc_value needs at least as many
        // comma-separated parts as desc_list.
        var descList = _data.desc_list.Split(',');
        var valueList = _data.desc_value.Split(',');


        bool deepBg = false;

        for (int i = 0; i < descList.Length; i++)
        {
            _descList.AddItem<CaptDescItem>().Refresh(descList[i], valueList[i], deepBg);
            // Flipping the flag after each row alternates the backgrounds, starting with deepBg
            // false.
            deepBg = !deepBg;
        }
    }

    void RefreshTag(int equipId)
    {
        if (_data.id == equipId)
        {
            _state.gameObject.SetActive(true);
            _note.text = Lang.Get("当前装备");
        }
        else
        {
            _state.gameObject.SetActive(false);
        }
    }
}

/// <summary>
/// One stat row whose height follows its description text and whose background opacity marks
/// alternate rows.
/// </summary>
public class SwitchViewCaptDescItem : ListItem
{
    Image _bg;
    Text _desc;
    Text _value;
    RectTransform _rect;

    public override void OnCreate()
    {
        _rect = transform.GetComponent<RectTransform>();
        _bg = transform.GetComponent<Image>();
        _desc = transform.Find<Text>("Text_desc");
        _value = transform.Find<Text>("Text_value");
    }

    /// <returns>该Item的Height</returns>
    public float Refresh(string desc, string value, bool deepBg)
    {
        _desc.text = desc;
        _value.text = value;

        // Row height is the text's preferred height plus 5, so a 30-unit text gives a 35-unit row;
        // the width is kept.
        var height = _desc.preferredHeight + 5;
        _rect.sizeDelta = new Vector2(_rect.sizeDelta.x, height);

        // deepBg rows get opaque white, and the others get white with alpha 164/255, about 64%.
        if (deepBg)
        {
            _bg.color = Color.white;
        }
        else
        {
            _bg.color = new Color(1, 1, 1, 164f / 255);
        }

        return height;
    }
}
