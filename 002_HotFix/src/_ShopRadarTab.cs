/*
 * Radar shop tab that lists purchasable items of the Money type, together with the intimacy level,
 * the refresh count and an auto-refresh countdown. GetShopInfo fetches shop state from
 * RadarShopInfo, stores the next refresh time and then redraws through RefreshInfo. A per-second
 * timer keeps the countdown updated and refetches once it expires. A BuyRadar event forces a
 * refetch on the next redraw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _ShopRadarTab : TabViewBase
{
    private Text _txtCount;
    private Text _txtRefreshTime;
    private Button _btnRefresh;

    private Text _txtIntimacy;
    private Slider _sldIntimacyProc;
    private Text _txtIntimacyProcText;
    
    private ListView _shopList;

    private List<P_RadarShopItem> _infos;
    public VRadarShop _shopInfo;

    private int _refreshTime;
    private bool _needRefresh;

    public override void OnCreate()
    {
        base.OnCreate();
        _txtCount = transform.Find<Text>("Banner_02/TextCount", true);
        _txtRefreshTime = transform.Find<Text>("Banner_02/TextTime", true);
        _btnRefresh = transform.Find<Button>("Banner_02/Button", true);

        _txtIntimacy = transform.Find<Text>("Banner_01/Text_intimacy", true);
        _sldIntimacyProc = transform.Find<Slider>("Banner_01/Slider", true);
        _txtIntimacyProcText = transform.Find<Text>("Banner_01/Slider/Text_intimacyProcText", true);
        
        var scroll = transform.Find("Scroll View");
        _shopList = ListView.Create<_RadarShopItem>(scroll);

        // Starts true so the first OnShow fetches from the server rather than drawing cached data.
        _needRefresh = true;

        _btnRefresh.onClick.AddListener(() =>
        {
            var msg = Lang.Get("是否花费{0}氪晶刷新", 10);
            var alert = Alert.YesNo(msg);
            // On confirm, the forced refresh runs only if the item count check passes, and the
            // alert closes in either case. Its callback redraws through RefreshInfo, which keeps
            // the existing _refreshTime.
            alert.SetYesCallback(() =>
            {
                if (ItemHelper.IsCountEnough(10, 10))
                {
                    Singleton<RadarShopInfo>.Instance.ForcedRefresh(RefreshInfo);
                }

                alert.Close();
            });
        });
    }
    
    public override void InitEventListener()
    {
        base.InitEventListener();
        TimeManager.Instance.TimePassSecond += OnTimePassHandler;
        EventCenter.Instance.BuyRadar.AddListener(OnBuyRaderEvent); 
    }

    

    public override void ClearEventListener()
    {
        base.ClearEventListener();
        TimeManager.Instance.TimePassSecond -= OnTimePassHandler;
        EventCenter.Instance.BuyRadar.RemoveListener(OnBuyRaderEvent);
    }

    private void OnTimePassHandler(long ts)
    {
        // Runs every second. While server time has not passed _refreshTime it updates the
        // countdown text; after that it calls GetShopInfo, whose callback stores the new refresh
        // time.
        if (_refreshTime - TimeManager.ServerTimestamp >= 0)
        {
            _txtRefreshTime.text = Lang.Get("自动刷新倒计时") + " " + GLobal.TimeFormat((float)(_refreshTime - TimeManager.ServerTimestamp));
        }
        else
        {
            GetShopInfo();
        }
    }
    
    private void OnBuyRaderEvent()
    {
        _needRefresh = true;
        OnShow();
    }

    public override void OnShow()
    {
        if (_needRefresh)
        {
            GetShopInfo();
        }
        else
        {
            RefreshInfo();
        }
    }

    public void RefreshInfo()
    {
        // Server callbacks can land after the view is gone, so drawing stops here.
        if (IsDestroyed())
        {
            return;
        }
        _shopList.Clear();
        _shopInfo = Singleton<RadarShopInfo>.Instance.GetVRadarShop();

        _txtIntimacy.text = string.Format(Lang.Get("亲密度 Lv.{0}"), _shopInfo.shop_level);
        var maxExp = Cfg.RadarShopLv.GetExp(_shopInfo.shop_level);
        
        // Fill ratio of current to level-cap experience, e.g. exp 30 with a cap of 120 gives a
        // slider value of 0.25.
        _sldIntimacyProc.value = (float)_shopInfo.shop_exp / maxExp;
        _txtIntimacyProcText.text = $"{_shopInfo.shop_exp}/{maxExp}";
        
        _txtCount.text = string.Format(Lang.Get("剩余刷新次数：{0}"), _shopInfo.refresh_times);
        _txtRefreshTime.text =
            string.Format(Lang.Get("自动刷新倒计时") + " " + GLobal.TimeFormat((float)(_refreshTime - TimeManager.ServerTimestamp)));
        // The open time is saved both in PlayerPrefs, under the user id followed by
        // "radarShopReadTs", and in RadarShopInfo.ReadTime.
        PlayerPrefs.SetInt(User.Uid + "radarShopReadTs", (int)TimeManager.ServerTimestamp);
        Singleton<RadarShopInfo>.Instance.ReadTime = (int) TimeManager.ServerTimestamp;
        _infos = Singleton<RadarShopInfo>.Instance.GetShopItems();

        // Orders items by configured place ascending, then by id, e.g. (place 1, id 9) comes
        // before (place 2, id 1), and within the same place id 3 comes before id 7.
        _infos.Sort((a, b) =>
        {
            var aPlace = Cfg.RadarShop.GetPlace(a.id);
            var bPlace = Cfg.RadarShop.GetPlace(b.id);
            var aId = a.id;
            var bId = b.id;
            if (aPlace < bPlace)
            {
                return -1;
            }

            if (aPlace > bPlace)
            {
                return 1;
            }

            return aId - bId;
        });

        for (var i = 0; i < _infos.Count; i++)
        {
            var info = _infos[i];
            // Only Money-type items are added; other types are handled by other tabs.
            if (info.type == (int) RadarShopType.Money)
            {
                _shopList.AddItem<_RadarShopItem>().Refresh(info);
            }
        }

        // The manual refresh button is disabled once no refresh times are left.
        _btnRefresh.interactable = _shopInfo.refresh_times > 0;
    }

    public void GetShopInfo()
    {
        Singleton<RadarShopInfo>.Instance.Refresh(() =>
        {
            _needRefresh = false;
            var radarShopInfo = Singleton<RadarShopInfo>.Instance;
            _shopInfo = radarShopInfo.GetVRadarShop();
            _refreshTime = radarShopInfo.GetRefreshTime();
            RefreshInfo();
        });
    }
}
