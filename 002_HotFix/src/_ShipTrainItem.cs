/*
 * Shows one training slot of the dock in one of three layouts: OnShow with null gives an add
 * button, OnShow with a ship gives its icon, name and experience progress, and OnShowLock gives a
 * priced unlock button. OnShow always hides the lock layout, so a reused row that was locked is
 * reset. Both add and change open the fleet-change dialog with mode -2 and the dock's building
 * position.
 */
using UnityEngine;
using UnityEngine.UI;

public class _ShipTrainItem : ListItem
{

    private GameObject _objAdd, _objShip, _objLock, _objSweep;

    private Button _btnAdd, _btnUnLock;
    private Text _txtPrice;

    private Button _btnChangeShip;
    private Image _imgShipType, _image, _imgIcon;
    private Text _txtName, _txtExp;
    private Slider _sdrExp;
    private Image _fill;

    public override void OnCreate()
    {
        _objAdd = transform.Find("ButtonAdd").gameObject;
        _objShip = transform.Find("ButtonShip").gameObject;
        _objLock = transform.Find("Lock").gameObject;
        _objSweep = transform.Find("Inf").gameObject;

        _btnAdd = transform.Find<Button>("ButtonAdd");
        _btnUnLock = transform.Find<Button>("Lock");
        _txtPrice = transform.Find<JDText>("Lock/Price/Text");

        _btnChangeShip = transform.Find<Button>("ButtonShip");
        _image = transform.Find<Image>("ButtonShip/Image");
        _imgShipType = transform.Find<Image>("ButtonShip/ImageType");
        _imgIcon = transform.Find<Image>("ButtonShip/ImageIcon");
        _txtName = transform.Find<JDText>("ButtonShip/TextName");

        _txtExp = transform.Find<JDText>("ButtonShip/Text_Exp");
        _sdrExp = transform.Find<Slider>("ButtonShip/Slider");
        _fill = transform.Find<Image>("ButtonShip/Slider/Fill Area/Fill");
    }

    public void OnShow(P_ShipInfo info)
    {
        _objLock.SetActive(false);
        if (info == null)
        {
            _objAdd.SetActive(true);
            _objShip.SetActive(false);
            _objSweep.SetActive(false);
            _btnAdd.onClick.SetListener(() =>
            {
                DialogManager.Show<_D_Top_ChangeBattleFleet>()
                            .OnShow(null, -2, _D_Dock._instance.GetBuildingPos());
            }
            );
        }
        else
        {
            _objAdd.SetActive(false);
            _objShip.SetActive(true);
            // The Inf overlay appears when the ship's team is among StageInfo's fleet ids.
            _objSweep.SetActive(StageInfo.Instance.FleetIds.Contains(info.team_id));

            _image.color = _ColorConfig.GetQuaColorHSV(info.qua);
            _imgIcon.sprite = Cfg.Ship.GetShipIcon(info.ship_id);
            _imgShipType.sprite = Cfg.Ship.GetShipTypeNewIcon(info.type);
            _txtName.text = string.Format(Lang.Get("<Color={0}>Lv.{2} {1}</Color>"), _ColorConfig.GetShipDefQuaColorText(info.qua), Cfg.Ship.GetShipName(info.ship_id), info.ship_lv);
            // Measures progress within the current level: with thresholds of 1000 for the current
            // level and 1600 for the next and 1300 exp, lvupInt is 300 and lvupExp 600, so the
            // text reads 50.0% and the slider 0.5.
            long lvupInt = info.ship_exp - Cfg.Ship.GetShipLvUpExp(info.type, info.ship_lv);
            long lvupExp = Cfg.Ship.GetShipLvUpExp(info.type, info.ship_lv + 1) - Cfg.Ship.GetShipLvUpExp(info.type, info.ship_lv);
            // A ship at the player's level shows MAX in the text only; the slider still gets the
            // computed ratio.
            if (info.ship_lv == PlayerInfo.Instance.Info.ulevel)
            {
                _txtExp.text = Lang.Get("MAX");
            }
            else
            {
                _txtExp.text = string.Format("{0:N1}", lvupInt / (float)lvupExp * 100) + "%";
            }
            _sdrExp.value = lvupInt / (float)lvupExp;
            _fill.color = _ColorConfig.GetQuaColor(info.qua);
            _btnChangeShip.onClick.SetListener(() =>
            {
                DialogManager.Show<_D_Top_ChangeBattleFleet>()
                     .OnShow(info, -2, _D_Dock._instance.GetBuildingPos());
            });
        }
    }

    public void OnShowLock(int price)
    {
        _objAdd.SetActive(false);
        _objShip.SetActive(false);
        _objLock.SetActive(true);
        _objSweep.SetActive(false);

        _txtPrice.text = price + " " + Lang.Get("解锁");
        _btnUnLock.onClick.SetListener(() =>
        {
            // Confirming sends AddDockPos only when item 10 covers the price; the dialog closes
            // either way.
            var dialog = Alert.YesNo(Lang.Get("是否花费{0}增加训练位？", price));
            dialog.SetYesCallback(() =>
            {
                if (ItemHelper.IsCountEnough(10, price))
                    ShipDockInfo.Instance.AddDockPos(_D_Dock._instance.GetBuildingPos());
                dialog.Close();
            });
        });
    }
}
