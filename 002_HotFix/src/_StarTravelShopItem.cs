/*
 * Draws one offer in the star-travel shop list: a captain, optionally bundled with a radar, under
 * a single buy button priced at the sum of both parts. Refresh resolves one or two shop configs
 * from the P_ST_ShopItem, fills the nested CaptShopItem and RadarShopItem views and places the
 * button. The buy click sends that same P_ST_ShopItem to StarTravelShopInfo.BuyItem, either
 * directly or after a confirmation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _StarTravelShopItem : ListItem
{
    private CaptShopItem _captItem;
    private RadarShopItem _radarItem;
    private Button _btnBuy;
    private RectTransform _btnRect;
    private Text _txtPrice;
    private GameObject _line;
    private cfg_armed_shop _shopInfo1;
    private cfg_armed_shop _shopInfo2;
    private P_ST_ShopItem _pairItem;
    public override void OnCreate()
    {
        _btnBuy = transform.Find<Button>("Button");
        _btnRect = _btnBuy.GetComponent<RectTransform>();
        _txtPrice = transform.Find<Text>("Button/Text_01");
        _line = transform.Find<GameObject>("Img_line");

        _captItem = transform.Find("HeroItem").gameObject.AddBehaviour<CaptShopItem>();
        _radarItem = transform.Find("RadarItem").gameObject.AddBehaviour<RadarShopItem>();

        _btnBuy.onClick.AddListener(()=>
        {
            // Prompt setting 501 decides the buy flow: if its value is false the purchase goes out
            // at once; otherwise a yes/no alert asks first.
            int code = 501;
            bool promptValue = Singleton<PromptInfo>.Instance.GetValue(code);
            if (promptValue == false)
            {
                Singleton<StarTravelShopInfo>.Instance.BuyItem(_pairItem);
            }
            else
            {
                _AlertYesNoWithPrompt dialog = _AlertWithPrompt.YesNo(Lang.Get("是否购买物品"), 0f, promptValue, 0);
                dialog.SetYesCallbackWithPrompt(() =>
                {
                    // The alert's checkbox state is saved under the same code before buying, so
                    // the choice applies to later purchases.
                    Singleton<PromptInfo>.Instance.SetPrompt(code, dialog.setPrompt);
                    Singleton<StarTravelShopInfo>.Instance.BuyItem(_pairItem);
                    dialog.Close();
                });     
            }
        });

    }

    public void Refresh(P_ST_ShopItem pairItem)
    {
        _pairItem = pairItem;

        _shopInfo1 = Cfg.StarTravel.GetShopInfo(pairItem.shop_id1);
        // shop_id2 may resolve to no config; that null case is the captain-only offer handled
        // below.
        _shopInfo2 = Cfg.StarTravel.GetShopInfo(pairItem.shop_id2);
        cfg_armed_equip equipInfo = Cfg.StarTravel.GetEquipInfo(_shopInfo1.sell_item);
        _captItem.Refresh(equipInfo);

        // The price is the second '|'-separated field of cost_item; for example, "x|120" gives
        // 120, and with a radar at "x|80" the button reads 200.
        int price01 = int.Parse(_shopInfo1.cost_item.Split('|')[1]);
        int price02 = 0;
        if(_shopInfo2 != null)
        {
            // With a radar the button moves lower, to sit under both items; without one it rises
            // to just below the captain.
            _btnRect.anchoredPosition = new Vector3(0, -550, 0);
            _radarItem.gameObject.SetActive(true);
            _line.SetActive(true);
            int radarId = Cfg.StarTravel.GetEquipInfo(_shopInfo2.sell_item).radar_id;
            _radarItem.Refresh(radarId);
            price02 = int.Parse(_shopInfo2.cost_item.Split('|')[1]);
        }
        else
        {
            _btnRect.anchoredPosition = new Vector3(0, -290, 0);
            _line.SetActive(false);
            _radarItem.gameObject.SetActive(false);
        }

        _txtPrice.text = (price01 + price02).ToString();
    }

    private class CaptShopItem : JDBehaviour
    {
        private Button _btnInfo;
        private Image _imgIcon;
        private Image _imgQua;
        private Text _txtName;
        public override void Awake()
        {
            base.Awake();
            _btnInfo = transform.Find<Button>("Btn_Image");
            _imgIcon = transform.Find<Image>("Icon");
            _imgQua = transform.Find<Image>("Qua");
            _txtName = transform.Find<Text>("Text_Name");
        }

        public void Refresh(cfg_armed_equip equipInfo)
        {
            cfg_captain capInfo = Cfg.Captain.GetCaptainData(equipInfo.captain_id);
            _imgIcon.sprite = Cfg.Captain.GetCaptainPhoto(capInfo.id, 0);
            _imgQua.color = _ColorConfig.GetQuaColorHSV(equipInfo.captain_qua);
            _txtName.text = capInfo.name;
            _txtName.color = _ColorConfig.GetQuaColor(equipInfo.captain_qua);

            // The info button opens the captain card for the captain shown by this refresh.
            _btnInfo.onClick.SetListener(()=>
            {
                DialogManager.Show<_D_CaptainCard>().OnShow(capInfo.id);
            });
        }
    }

    private class RadarShopItem : JDBehaviour
    {
        private readonly Color _redReplace = new Color(1.0f,0.4627451f,0.4627451f,1);
        private Button _btnInfo;
        private Image _imgIcon;
        private Image _imgQua;
        private Text _txtName;
        public override void Awake()
        {
            base.Awake();
            _btnInfo = transform.Find<Button>("Btn_Image");
            _imgIcon = transform.Find<Image>("Icon");
            _imgQua = transform.Find<Image>("Qua");
            _txtName = transform.Find<Text>("Text_Name");
        }

        public void Refresh(int radarId)
        {
            cfg_radar radarInfo = Cfg.Radar.GetData(radarId);
            _imgIcon.sprite = Cfg.Radar.GetIcon(radarInfo.id);
            _imgQua.color = _ColorConfig.GetQuaColorHSV(radarInfo.quailty);
            _txtName.text = radarInfo.name;
            // Quality 5 names use the fixed _redReplace colour instead of the configured quality
            // colour.
            _txtName.color = radarInfo.quailty == 5 ? _redReplace : _ColorConfig.GetQuaColor(radarInfo.quailty);

            _btnInfo.onClick.SetListener(() =>
            {
                // The radar info button opens the radar purchase dialog for this radar with the
                // argument 1.
                DialogManager.Show<_D_BuyRadar>().OnShow(radarInfo.id, 1);
            });
        }
    }
}
