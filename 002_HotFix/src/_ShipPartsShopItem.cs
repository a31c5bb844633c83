/*
 * Shows the parts shop or its next tier. Refresh reads the ship quality and ship count needed from
 * entry lv+1 of the parts level array. Tier 0 shows the shop-opening text with the first
 * background; higher tiers show the quality's parts name with the second background. It slides in
 * once per user, with no glow.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _ShipPartsShopItem : ShipFactoryEle
{
    Text _name;
    Text _note;
    Image _imgBg1;
    Image _imgBg2;
    public override void Awake()
    {
        base.Awake();
        _name = transform.Find<Text>("Text_name", true);
        _note = transform.Find<Text>("Text_note", true);
        _imgBg1 = transform.Find<Image>("Img_pre1", true);
        _imgBg2 = transform.Find<Image>("Img_pre2", true);
    }

    public void Refresh(int lv)
    {
        // lv is 0 to 2 from the tab and entry lv+1 is read, so the array needs at least lv+2
        // entries.
        PartsShopLv[] arr = Singleton<ShipPartShopInfo>.Instance.GetShipPartsLvArray();
        if (lv == 0)
        {
            int qua = arr[lv + 1].qua;
            int shipCount = arr[lv + 1].num;
            
            _name.text = Lang.Get("零件商店");
            _name.color = _ColorConfig.GetQuaColor(qua);
            // The placeholders are the quality-3 colour for the count, the count, the needed
            // quality's colour and the quality's name.
            _note.text = _note.text = string.Format(Lang.Get("拥有<color={0}>{1}</color>艘初始<color={2}>{3}</color>及以上品质战舰开启"),
                    new object[]
                    {
                        _ColorConfig.GetQuaColorText(3),
                        shipCount,
                        _ColorConfig.GetQuaColorText(qua),
                        Cfg.Ship.GetShipQuaNameColor(qua)
                    });
            _imgBg1.gameObject.SetActive(true);
            _imgBg2.gameObject.SetActive(false);
        }
        else
        {
            int qua = arr[lv + 1].qua;
            int shipCount = arr[lv + 1].num;
            _imgBg1.gameObject.SetActive(false);
            _imgBg2.gameObject.SetActive(true);
            _name.text = string.Format(Lang.Get("{0}零件"), Cfg.Ship.GetShipQuaNameColor(qua));
            _name.color = _ColorConfig.GetQuaColor(qua);
            _note.text = string.Format(Lang.Get("拥有<color={0}>{1}</color>艘初始<color={2}>{3}</color>及以上品质战舰商店可出售"),
                    new object[]
                    {
                        _ColorConfig.GetQuaColorText(3),
                        shipCount,
                        _ColorConfig.GetQuaColorText(qua),
                        Cfg.Ship.GetShipQuaNameColor(qua)
                    });
                
        }
        SetPostion();
    }

    protected override bool NeedShiningEffect()
    {
        return false;
    }

    protected override bool NeedShowEff()
    {
        // Depends only on the per-user flag, so after the first slide-in the card is placed
        // directly.
        if (PlayerPrefs.GetInt(User.Uid.ToString() + TabName()) == 0)
        {
            return true;
        }
        return false;
    }

    protected override string TabName()
    {
        return "ShipPartsShopItem";
    }
}
