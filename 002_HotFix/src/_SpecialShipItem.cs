/*
 * Shows the special ship being researched. Refresh starts a static 3D view of that ship and writes
 * its quality colour, type, name, a note and the progress. Clicking the card opens the ship-way
 * dialog for the ship stored by the last Refresh. While a ship id is set it slides in once per
 * user, with a glow.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _SpecialShipItem : ShipFactoryEle
{
    Text _title;
    Text _name;
    Text _note;
    Text _pro;
    Slider _slider;
    P_ShipShopUnlock _info;
    Button _btn;
    public override void Awake()
    {
        base.Awake();
        _title = transform.Find<Text>("Text_title", true);
        _name = transform.Find<Text>("Text_name", true);
        _note = transform.Find<Text>("Text_note", true);
        _pro = transform.Find<Text>("Slider/Text_pro", true);
        _slider = transform.Find<Slider>("Slider", true);
        _btn = transform.Find<Button>("Img_bg", true);

        _btn.onClick.AddListener(() =>
        {
            // Relies on _info from a prior Refresh, which the tab performs before showing this
            // card.
            var cfg = Singleton<ShipYardInfo>.Instance.GetShipBaseInfo(_info.unlock_ship_id);
            DialogManager.Show<_D_ShipWay>().OnShow(cfg);
        });
    }

    public void Refresh(P_ShipShopUnlock info)
    {
        _info = info;
        var cfg = Cfg.Ship.GetShipBaseData(info.unlock_ship_id);
        _ShipDisplayControl.Instance.ShowShip(info.unlock_ship_id, _ShipDisplayControl.DisplayMode.Static);
        string colorName = Cfg.Ship.GetShipQuaNameColor(cfg.qua);
        string typeName = Cfg.Ship.GetShipTypeNameByType(cfg.type);
        _title.text = string.Format(Lang.Get("造舰工厂研发部正在研制 {0}{1}"), colorName, typeName);
        _name.text = Cfg.Ship.GetShipName(info.unlock_ship_id);
        _name.color = _ColorConfig.GetQuaColor(cfg.qua);


        BaseType baseType = _GameSceneManager.Instance.GetCurrentBaseType();
        var draw = Uinfo.Instance.ShipShop.GetHighLvDrawInfoByBaseType(baseType);

        string extraNote;

        // The extra line appears only when the highest draw at the current base has id 2. A
        // user-level requirement of 0 or below picks one message; otherwise the level needed is
        // shown.
        if (draw != null && draw.id == 2)
        {
            int userLvNeed = Cfg.ShipUnlock.GetShipUnlock(info.unlock_ship_id, info.display_id).user_lv;
            if (userLvNeed <= 0)
            {
                extraNote = "\n" + Lang.Get("氪晶造舰升级为红色后该研制进度会废弃");
            }
            else
            {
                extraNote = "\n" + Lang.Get("进度满100%且指挥官等级达到{0}级开启造舰", userLvNeed);
            }
        }

        else
        {
            extraNote = string.Empty;
        }

        _note.text = string.Format(Lang.Get("<Color=#00ff33ff>进行造舰</Color>可加快研制{0}的进度"), cfg.name) +
                     extraNote;

        // Progress is stored so that 100000 means 100%: 45678 gives slider 0.45678 and "45.678%".
        _slider.value = info.unlock_ship_progress * 1.0f / 100000;
        int pro = info.unlock_ship_progress;
        _pro.text = string.Format("{0:F3}%", pro / 1000d);
        SetPostion();
    }


    protected override bool NeedShiningEffect()
    {
        return true;
    }

    protected override bool NeedShowEff()
    {
        if (_info != null && _info.unlock_ship_id != 0)
        {
            if (PlayerPrefs.GetInt(User.Uid.ToString() + TabName()) == 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same id as the base default.
    /// </summary>
    protected override int EffectId()
    {
        return 1050;
    }

    protected override string TabName()
    {
        return "SpecialMakeShipProcess";
    }
}
