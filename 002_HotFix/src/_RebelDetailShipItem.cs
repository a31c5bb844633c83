/*
 * Wraps a ship slot transform that shows one dungeon monster ship, or a "Free" placeholder when
 * there is no ship. The constructor finds the child widgets and wires the click once. Refresh
 * stores the monster data that the click later passes to the equipment tips dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class  _RebelDetailShipItem
{
    public Transform transform { get; private set; }
    JDText _textShipName;
    Image  _imgShipType;
    Image _imgShipIcon;
    Image _imgBg;
    Text _lvText;

    Button _btnClick;

    GameObject _objFree;
    public _RebelDetailShipItem(Transform trans)
    {
        transform = trans;
        _btnClick = transform.FindButton("ship");
        _textShipName = transform.Find<JDText>("ship/Name");
        _imgShipType = transform.Find<Image>("ship/TypeIcon");
        _imgShipIcon = transform.Find<Image>("ship/Ship");
        _imgBg = transform.Find<Image>("ship/Bg");
        _lvText = transform.Find<JDText>("ship/TextLv");
        _objFree = transform.Find("Free").gameObject;
        _btnClick.onClick.AddListener(() =>
        {
            // Nothing opens before a non-null Refresh, or for a monster whose monst_equip string
            // is empty.
            if (_data == null) return;
            if (string.IsNullOrEmpty(_data.monst_equip)) return;
            DialogManager.Show<_D_Top_ArmedEnemyTips>().OnShow(_data);
        });
    }

    cfg_dungeon_monst _data;
    public void Refresh(cfg_dungeon_monst data)
    {
        // A null refresh swaps the ship view for the placeholder and leaves the earlier _data in
        // place; the button is hidden meanwhile.
        if (data == null)
        {
            _btnClick.gameObject.SetActive(false);
            _objFree.SetActive(true);
            return;
        }
        _btnClick.gameObject.SetActive(true);
        _objFree.SetActive(false);
        _data = data;
        _textShipName.text = _data.name;
        _textShipName.color = _ColorConfig.GetQuaColor(_data.qua);
        _imgBg.color = _ColorConfig.GetQuaColorHSV(_data.qua);
        _imgShipType.sprite = Cfg.Ship.GetShipTypeIcon(_data.type, true);
        _imgShipIcon.sprite = Cfg.Ship.GetShipIcon(data.ship_id);
        _lvText.text = Lang.Get("Lv.{0}", data.ship_lv);
    }

}
