/*
 * Lets the player pick which equipment set receives a captain equipment piece. The dialog lists
 * one row per open set for the piece's slot. Each row shows what that set currently wears in the
 * slot, and its equip button asks CaptEquip to put the piece on, then closes the dialog on
 * success.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _D_CaptEquipPutOn:Dialog
{
    private ListView _list;
    private Transform _root;
    private Button _closeBtn;
    
    protected override void InitRef()
    {
        _root = transform.Find("Main/Main");
        _closeBtn = transform.FindButton("CloseButton");
        _list = ListView.Create<_CaptEquipReplaceListItem2>(_root);
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _closeBtn.onClick.AddListener(Close);
    }

    /// <summary>
    /// Rows cover sets 1 to 4. Set index+1 is listed when index*6 + slot is within the open wear
    /// count: slot 2 with 9 open gives 2 and 8 (sets 1 and 2) but not 14.
    /// </summary>
    public void Refresh(P_CaptEquip info)
    {
        _list.Clear();
        int open = Cfg.Role.GetOpenCommanderWearNum();
        cfg_commander_equip data = Cfg.CaptEquip.GetData(info.id);
        for (int index = 0; index < 4; index++)
        {
            int slotIndex = data.slot;
            if (index * 6 + slotIndex <= open)
            {
                _list.AddItem<_CaptEquipReplaceListItem2>().Refresh(index+1, info, Close);
            }
        }
    }
}




/// <summary>
/// 更换装备界面
/// </summary>
public class _CaptEquipReplaceListItem2 : ListItem
{
    
    private Text _suitName;
    private Text _name;
    private Text _desc;
    private GameObject _default;
    private Image _icon;
    private Image _qua;
    private Button _equip;

    /// <summary>
    /// 1-based set number; it picks the CommanderWear row and is sent to PutOnCaptEquip.
    /// </summary>
    private int _index;
    private cfg_commander_equip _data;
    /// <summary>
    /// Id worn in this set and slot, 0 when empty; it is sent along with the new piece's id.
    /// </summary>
    private int _oldId;
    private Action _ac;
    
    
    public override void OnCreate()
    {
        _suitName = transform.Find<Text>("Icon/Text_cdrName");
        _icon = transform.Find<Image>("Icon/Img_icon");
        _default = transform.Find("Icon/Img_default").gameObject;
        _qua = transform.Find<Image>("Icon/Img_qua");
        _name = transform.Find<Text>("Text_name");
        _desc = transform.Find<Text>("Text_desc");
        _equip = transform.Find<Button>("Btn_equip");
        _equip.onClick.AddListener(() =>
        {
            // _data is the piece being put on, not the worn one. The callback shows a success
            // message, then runs _ac, which the dialog passes as its Close.
            Uinfo.Instance.CaptEquip.PutOnCaptEquip
                (_index, _data.slotType, _oldId, _data.id, () =>
                {
                    MessageManager.Show(Lang.Get("更换装备成功"));
                    _ac?.Invoke();
                });
        });
    }

    public void Refresh(int index, P_CaptEquip info, Action ac)
    {
        _ac = ac;
        _index = index;
        _data = Cfg.CaptEquip.GetData(info.id);
        string suitName = Lang.Get("装备栏{0}", index);
        _suitName.text = suitName;
        // The wear table is indexed from 0, so both 1-based numbers are shifted down by one.
        _oldId = Singleton<CaptEquipInfo>.Instance.CommanderWear[index - 1][_data.slot - 1];
        if (_oldId == 0)
        {
            _name.text = String.Empty;
            _desc.text = String.Empty;
            _default.SetActive(true);
            _icon.gameObject.SetActive(false);
            _qua.gameObject.SetActive(false);
            _icon.color = new Color(1, 1, 1, 0.4f);
        }
        else
        {
            cfg_commander_equip oldEquip = Cfg.CaptEquip.GetData(_oldId);
            _name.text = Lang.Get("<color={0}>{1}</color>",
                _ColorConfig.GetQuaColorText(oldEquip.qua), oldEquip.e_name);
            _desc.text = oldEquip.Describe;
            _icon.sprite = Cfg.CaptEquip.GetCaptEquipSprite(oldEquip);
            _icon.color = Color.white;
            _qua.color = _ColorConfig.GetQuaColorHSV(oldEquip.qua);
            _icon.gameObject.SetActive(true);
            _qua.gameObject.SetActive(true);
            _default.SetActive(false);
        }
    }
}
