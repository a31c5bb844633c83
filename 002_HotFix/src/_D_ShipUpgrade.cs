/*
 * Shows one ship's level and experience progress in a small dialog with three experience-book
 * boxes. OnShow stores the ship id and binds each box to its ship and to the book id at the same
 * index of Cfg.Ship.ShipExpBookId, then calls Refresh. The ShipExpChanged event reruns Refresh,
 * and ShipExpUIChanged passes a pending amount to RefreshExpUI. Both methods look the ship up
 * again by the stored id, so OnShow must have run first.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _D_ShipUpgrade : Dialog
{
    Text            _txtLv;
    Text            _txtExp;
    Slider          _sliderExp;
    ShipExpBox[]    _itemList;

    P_ShipInfo _shipInfo;
    int _shipId;
    Button _closeBtn;

    public override DialogDestroyPattern DestroyPattern { get { return DialogDestroyPattern.Delay; } }

    protected override void InitRef()
    {
        _txtLv     = transform.Find<Text>("Main/Main/TextLv", true);
        _txtExp    = transform.Find<Text>("Main/Main/TextExp", true);
        _sliderExp = transform.Find<Slider>("Main/Main/SliderExp", true);
        // OnShow reads ShipExpBookId at indices 0 to 2, one per box here.
        _itemList = new ShipExpBox[] {    new ShipExpBox(transform.Find("Main/Main/Exp01")),
                                        new ShipExpBox(transform.Find("Main/Main/Exp02")),
                                        new ShipExpBox(transform.Find("Main/Main/Exp03"))};
        _closeBtn = transform.Find<Button>("CloseButton", true);
    }
    public override bool IsFullScreen()
    {
        return false;
    }
    protected override void OnCreate()
    {
        AddEvent(EventCenter.Instance.ShipExpChanged, Refresh);
        AddEvent<int>(EventCenter.Instance.ShipExpUIChanged, x => RefreshExpUI(x));
        _closeBtn.onClick.AddListener(Close);
    }

    public void OnShow(int shipId)
    {
        _shipId = shipId;
        _shipInfo = Uinfo.Instance.ShipYard.FindShip(shipId);

        for (int i = 0; i < _itemList.Length; ++i)
        {
            int itemId = Cfg.Ship.ShipExpBookId[i];
            _itemList[i].Init(itemId, _shipInfo.ship_id);
        }

        Refresh();
    }

    void Refresh()
    {
        P_ShipInfo info = Uinfo.Instance.ShipYard.FindShip(_shipId);
        _txtLv.text = string.Format(Lang.Get("Lv.{0}"), info.ship_lv);

        int lv = info.ship_lv;

        int shiptype = Cfg.Ship.GetShipType(info.ship_id);

        // Experience inside the current level: with thresholds 1000 for level 5 and 1500 for level
        // 6, ship_exp 1200 at level 5 shows 200/500 and the slider at 0.4.
        long exp = info.ship_exp - Cfg.Ship.GetShipLvUpExp(shiptype, lv);

        // At MAX_LEVEL this branch is skipped, so the text and slider keep whatever they last
        // showed.
        if (lv + 1 <= Cfg.Ship.MAX_LEVEL)
        {
            long nextExp = Cfg.Ship.GetShipLvUpExp(shiptype, lv + 1) - Cfg.Ship.GetShipLvUpExp(shiptype, lv );
            _txtExp.text = "<Color=#ffcc00>" + exp + "</Color>" + "/" + nextExp;
            _sliderExp.value = (float)exp / nextExp;
        }
    }
    public void RefreshExpUI(int num)
    {
        P_ShipInfo info = Uinfo.Instance.ShipYard.FindShip(_shipId);
        int lv = info.ship_lv;
        _txtLv.text = string.Format(Lang.Get("Lv.{0}"), lv);

        int shiptype = Cfg.Ship.GetShipType(info.ship_id);

        long exp = info.ship_exp - Cfg.Ship.GetShipLvUpExp(shiptype, lv);
        // The pending amount is added without recomputing the level, so the shown value can go
        // past nextExp.
        exp += num;
        if (lv + 1 <= Cfg.Ship.MAX_LEVEL)
        {
            long nextExp = Cfg.Ship.GetShipLvUpExp(shiptype, lv + 1) - Cfg.Ship.GetShipLvUpExp(shiptype, lv);
            _txtExp.text = "<Color=#ffcc00>" + exp + "</Color>" + "/" + nextExp;
            _sliderExp.value = (float)exp / nextExp;
        }
    }

}
