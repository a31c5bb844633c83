/*
 * Shows one cell in a list of owned captain equipment, either as a filled entry or as an empty
 * slot. Refresh(P_CaptEquip) fills the icon, quality colour, level requirement, name and worn tag
 * from the equipment config. The parameterless Refresh switches the cell to its empty look and
 * clears _info, so later clicks do nothing. A click on a worn entry opens the slot-switch dialog,
 * and a click on an unworn one opens the detail dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class _CaptEquipHoldItem : ListItem
{
    private Image _icon;
    private Image _qua;
    private Text _lv;
    private Text _name;
    private GameObject _empty;
    private GameObject _prop;
    private Button _btn;
    /// <summary>
    /// Holds null while the cell is empty; the click handler returns early in that case.
    /// </summary>
    private P_CaptEquip _info;
    private Text _wearNum;
    private Image _tag;
    public override void OnCreate()
    {
        _empty = transform.Find("Empty").gameObject;
        _prop = transform.Find("Prop").gameObject;

        _icon = transform.Find<Image>("Prop/Img_icon", true);
        _qua = transform.Find<Image>("Prop/Img_qua", true);
        _tag = transform.Find<Image>("Prop/tag", true);
        _wearNum = transform.Find<Text>("Prop/tag/Text", true);
        _lv = transform.Find<Text>("Prop/Text_lv", true);
        _name = transform.Find<Text>("Prop/Text_name", true);
        _btn = transform.Find<Button>("Prop", true);

        _btn.onClick.AddListener(() =>
        {
            if (_info == null)
            {
                return;
            }
            // An index of 0 means the entry is not worn. A nonzero index is passed with the config
            // slot type to the switch dialog.
            if (_info.index != 0)
            {
                cfg_commander_equip data = Cfg.CaptEquip.GetData(_info.id);
                DialogManager.Show<_D_Top_SwitchCaptWear>().OnShowBySlot(data.slotType, _info.index);
            }
            else
            {
                DialogManager.Show<_D_CaptEquipDetail>().Refresh(_info);
            }
        });
    }
    public void Refresh(P_CaptEquip info)
    {
        _info = info;
        cfg_commander_equip data = Cfg.CaptEquip.GetData(info.id);
        _icon.sprite = Cfg.CaptEquip.GetCaptEquipSprite(data);
        _qua.color = _ColorConfig.GetQuaColorHSV(data.qua);
        _lv.text = string.Format(Lang.Get("Lv.{0}"), data.need_lv);
        // Shows white when the player's ulevel meets need_lv, otherwise the quality-5 colour; for
        // example, need_lv 30 at level 25 gets the quality-5 colour.
        if (Uinfo.Instance.Player.Info.ulevel >= data.need_lv)
        {
            _lv.color = Color.white;
        }
        else
        {
            _lv.color = _ColorConfig.GetQuaColor(5);
        }
        _name.text = data.e_name;
        _empty.SetActive(false);
        _prop.SetActive(true);
        if (info.index == 0)
        {
            _tag.gameObject.SetActive(false);
        }
        else
        {
            _tag.gameObject.SetActive(true);
            // The tag colour comes from the quality that EquipIndexToQua maps the worn index to,
            // while the tag text shows the raw index.
            _tag.color = _ColorConfig.GetQuaColorHSV(Cfg.CaptEquip.EquipIndexToQua(_info.index));
            _wearNum.text = info.index.ToString();
        }
    }
    public void Refresh()
    {
        _info = null;
        _empty.SetActive(true);
        _prop.SetActive(false);
    }
}
