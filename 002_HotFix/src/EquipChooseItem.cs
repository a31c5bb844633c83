/*
 * Shows one equipment row in a list where the player picks equipment to dismantle, and adds or
 * removes that equipment from a dictionary the owning dialog shares. Refresh must run before
 * either button is clicked, because it stores the row's equipment and the shared dictionary that
 * both click handlers read. The add handler refuses to add once the dictionary already holds six
 * entries. After each change, SetBtnState shows either the add button or the remove button,
 * depending on whether the equipment's ue_id key is present.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class EquipChooseItem : ListItem
{
    RectTransform _listRect;
    Image _equipIcon;
    Image _quaImg;
    Text _equipName;
    Text _equipContent;
    Button _add;
    Button _remove;
    P_ShipEquip _info;
    /// <summary>
    /// Keyed by ue_id and passed in by reference, so every row given the same dictionary sees the
    /// others' selections.
    /// </summary>
    Dictionary<int, P_ShipEquip> _tempIds;
    Image _sect;

    Image _gild;
    ShipEquipStar _star;
    public override void OnCreate()
    {
        _listRect = transform.GetComponent<RectTransform>();
        _equipIcon = transform.Find<Image>("Icon/Img_icon",true);
        _quaImg = transform.Find<Image>("Icon/Img_qua",true);
        _equipName = transform.Find<Text>("Text_name",true);
        _equipContent = transform.Find<Text>("DescObj/Text_content",true);
        _sect = transform.Find<Image>("Icon/Img_sect",true);
        _gild = transform.Find<Image>("Icon/Img_gild",true);
        _star = transform.Find<GameObject>("Icon/Star",true).AddBehaviour<ShipEquipStar>();
        
        _add = transform.Find<Button>("Btn_add",true);
        _remove = transform.Find<Button>("Btn_remove",true);
        
        _add.onClick.AddListener(() =>
        {
            // The count covers the selections from all rows, because the dictionary is shared.
            // With six already chosen, a seventh click shows the alert and changes nothing.
            if (_tempIds.Count >= 6)
            {
                Alert.Ok(Lang.Get("您一次最多拆解6件装备"));
                return;
            }

            // Dictionary.Add throws on a duplicate key. This is reached only while the key is
            // absent, because SetBtnState hides the add button once the key is present.
            _tempIds.Add(_info.ue_id,_info);

            SetBtnState();
        });

        _remove.onClick.AddListener(() =>
        {
            // Removing a key that is not present just returns false, so a stray click leaves the
            // dictionary unchanged.
            _tempIds.Remove(_info.ue_id);

            SetBtnState();
        });
    }

    public void Refresh(P_ShipEquip info,Dictionary<int, P_ShipEquip> tempIds)
    {
        _info = info;
        _tempIds = tempIds;
        int qua = Cfg.Equip.GetEquipQua(info.e_id, info.model);
        _equipName.text = Cfg.Equip.GetEquipName(info.e_id, info.model);
        _equipName.color = _ColorConfig.GetQuaColor(qua);
        _equipIcon.sprite = Cfg.Equip.GetEquipIcon(info.id);
        _quaImg.color = _ColorConfig.GetQuaColorHSV(qua);

        _equipContent.text = Singleton<ShipEquipEnhanceInfo>.Instance.GetEquipDesc(info,true);
        // Sizes follow the wrapped description: a preferred height of 80 gives a 350x85 text box
        // and a 586x193 row.
        _equipContent.rectTransform.sizeDelta = new Vector2(350, _equipContent.preferredHeight + 5);
        _listRect.sizeDelta = new Vector2(586f, _equipContent.preferredHeight + 113f);
        _sect.sprite = Cfg.EquipEnhance.GetEquipSectSpriteByHid(info.hid);
        // The gilding marker shows only when plating_id is positive.
        _gild.gameObject.SetActive(info.plating_id > 0);
        _star.Refresh(info.hid);
        // Sets the buttons from the dictionary's contents at refresh time, so rows the dialog
        // pre-filled open with the remove button showing.
        SetBtnState();
    }

    void SetBtnState()
    {
        if (_tempIds.ContainsKey(_info.ue_id))
        {
            _add.gameObject.SetActive(false);
            _remove.gameObject.SetActive(true);
        }
        else
        {
            _add.gameObject.SetActive(true);
            _remove.gameObject.SetActive(false);
        }
    }
}
