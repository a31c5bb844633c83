/*
 * Builds the install-room tab of the fission station dialog: a header with level stars and the
 * count of item 70010, a horizontally paged shop list of device cards, four filter buttons and a
 * list of quick-install offers. Awake binds child objects and OnCreate wires the buttons and
 * EventCenter listeners. OnShow reads the station's shop info and rebuilds everything, but returns
 * early when _D_FissionStation is not shown. The shared _filterType is set through the
 * filter-button event and narrows both the shop list and the quick-install list. Coin and station
 * update events re-run OnShow while the tab is active, and _FissionQuickInstallItem renders one
 * offer and sends its install request.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class _FissionStationQuickInstallTab : TabViewBase
{
    private Text _txtLv;

    /// <summary>
    /// Six star objects in order; SetLvStar lights the first shop_level of them.
    /// </summary>
    private GameObject[] _objShopStars;

    private Button _btnTip;

    private Text _txtCoin;
    private Transform _tansCoin;
    private ListView _listViewShop;
    public RectTransform Content1;
    private Button _btnMoveToLeft;
    private Button _btnMoveToRight;
    private const float _listAnimeTime = 0.3f;
    /// <summary>
    /// The running page-slide tween is killed before a new one starts, so two slides never stack.
    /// </summary>
    private Tween _listAnime;
    /// <summary>
    /// Viewport width captured in OnCreate; each arrow click moves Content1 by exactly this
    /// distance.
    /// </summary>
    private float _shopListViewLength;
    
    #region 快捷安装
    private ListView _listViewQuickInstall;
    #endregion

    #region 背包
    public _FissionStationCardPanel Panel;
    #endregion

    private P_FissionStationShopInfo _info;
    private _FissionShopFilterBtn[] _btnFilters;

    public override void Awake()
    {
        _txtLv = transform.Find<Text>("Tip/Text");
        _objShopStars = new GameObject[]
        {
            transform.Find("Tip/Text/Star1/Image1").gameObject,
            transform.Find("Tip/Text/Star1/Image2").gameObject,
            transform.Find("Tip/Text/Star1/Image3").gameObject,
            transform.Find("Tip/Text/Star1/Image4").gameObject,
            transform.Find("Tip/Text/Star1/Image5").gameObject,
            transform.Find("Tip/Text/Star1/Image6").gameObject,
        };
        _btnTip = transform.Find<Button>("Tip/ButtonTip");
        _txtCoin = transform.Find<Text>("Tip/TextCount");
        _tansCoin = transform.Find("Tip/TextCount");

        ScrollRect srollRect = transform.Find<ScrollRect>("Scroll View1");
        Content1 = transform.Find<RectTransform>("Scroll View1/Viewport/Content");
        // Shop cards are added through this ListView but are reparented under Content1 in
        // RefreshShopList, which is the transform the arrow buttons slide.
        _listViewShop = ListView.Create<_FissionStationCardItem>(srollRect.transform);

        _btnMoveToLeft = transform.Find<Button>("BtnLeft");
        _btnMoveToRight = transform.Find<Button>("BtnRight");

        #region 筛选
        // The array has a fixed size of four, one slot per filter initialised below. The loop
        // fills slots in child order, so the first four menu children map to ACCEL, PRODUCE, CHAIN
        // and BASE.
        _btnFilters = new _FissionShopFilterBtn[4];
        var gContent = transform.Find("Menu/Viewport/Content");
        for (int i = 0; i < gContent.childCount; i++)
        {
            var obj = gContent.GetChild(i).gameObject;
            _btnFilters[i] = obj.AddBehaviour<_FissionShopFilterBtn>();
        }
        _btnFilters[0].Init((int)STATION_DEVICE_SUB_TYPE.ACCEL);
        _btnFilters[1].Init((int)STATION_DEVICE_SUB_TYPE.PRODUCE);
        _btnFilters[2].Init((int)STATION_DEVICE_SUB_TYPE.CHAIN);
        _btnFilters[3].Init((int)STATION_DEVICE_SUB_TYPE.BASE);
        // -1 matches the initial _filterType and means no filter.
        EventCenter.Instance.FissionStationFilterBtnUpdate.Broadcast(-1);
        #endregion

        #region 背包
        Panel = new _FissionStationCardPanel(transform.Find("Tips"));
        Panel.Hide();
        #endregion

        #region 快捷安装
        _listViewQuickInstall = ListView.Create<_FissionQuickInstallItem>(transform.Find("Scroll View"));
        #endregion

    }
 
    public override void OnCreate()
    {
        _btnTip.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(HelpType.FissionShop, _btnTip.transform.position, Direction.LeftDown, 323);
        });

        // Read once here, so a later change of viewport size does not change the page distance.
        _shopListViewLength = _listViewShop.ScrollRect.viewport.rect.width;
        _btnMoveToLeft.onClick.AddListener(() =>
        {
            // After the running slide is killed, the content stays where it stopped, so the next
            // slide starts from that point.
            if (_listAnime != null)
            {
                _listAnime.Kill();
                _listAnime = null;
            }
            // Near the left end (normalized position under 0.02) no slide starts. Otherwise the
            // content moves right by one viewport width; for example, x -1600 becomes -800 with an
            // 800-wide viewport, showing earlier cards.
            if (_listViewShop.ScrollRect.horizontalNormalizedPosition < 0.02f)
            {
                return;
            }
            _listAnime = Content1.DOLocalMoveX(Content1.localPosition.x + _shopListViewLength, _listAnimeTime);
        });
        _btnMoveToRight.onClick.AddListener(() =>
        {
            if (_listAnime != null)
            {
                _listAnime.Kill();
                _listAnime = null;
            }
            // Mirror of the left button: it stops above 0.98 and moves the content left by one
            // viewport width.
            if (_listViewShop.ScrollRect.horizontalNormalizedPosition > 0.98f)
            {
                return;
            }
            _listAnime = Content1.DOLocalMoveX(Content1.localPosition.x - _shopListViewLength, _listAnimeTime);
        });

        EventCenter.Instance.SpaceCoinRefresh.AddListener(SetCoin);
        EventCenter.Instance.FissionDeviceCoinUpdate.AddListener(OnDeviceCoinUpdate);
        // Both coin and station changes rebuild the whole tab through OnShow, guarded in
        // OnDeviceCoinUpdate.
        EventCenter.Instance.FissionSpaceStationUpdate.AddListener(OnDeviceCoinUpdate);
        EventCenter.Instance.FissionStationFilterBtnUpdate.AddListener(RefreshShopFilter);
    }

    public override void OnShow()
    {
        // When the parent dialog is not shown, every refresh is skipped and _info keeps its old
        // value.
        if (!DialogManager.IsDialogShown<_D_FissionStation>())
        {
            return;
        }
        // Must be assigned before SetBaseInfo, which reads shop_level from it.
        _info = Singleton<FissionSpaceStationInfo>.Instance.FissionStationInfo.shop_info;
        SetBaseInfo();
        SetCoin();
        RefreshShopList();
        RefreshMissionList();
        Panel.Hide();//重新打开需隐藏详节框
    }
 
    public void SetBaseInfo()
    {
        SetLvStar(_info.shop_level);
        _txtLv.text = _info.shop_level == 1 ? Lang.Get("安装室") : Lang.Get("安装室 Lv.{0}", _info.shop_level);
    }

    private void SetLvStar(int lv)
    {
        for (int i = 0; i < _objShopStars.Length; i++)
        {
            // Star i is lit when its zero-based index is below lv: lv 3 lights stars 0 to 2, lv 0
            // or less lights none, and any lv above 6 lights all six.
            _objShopStars[i].SetActive(i < lv);
        }
    }
 
    private int _coinCount;
    private int _tempCoinCount;
    public void SetCoin()
    {
        // The bag count of item 70010 is truncated to int and stored in both count fields and the
        // label.
        var coinNum = Singleton<BagInfo>.Instance.GetItemCount(70010);
        _coinCount = (int)coinNum;
        _tempCoinCount = _coinCount;
        _txtCoin.text = Lang.Get("空间币数量:{0}", _coinCount);
    }

    private int _filterType = -1;

    private void RefreshShopFilter(int filterType)
    {
        _filterType = filterType;
        // The scroll resets to the start because the filtered list may be shorter than the old
        // offset.
        _listViewShop.ScrollRect.horizontalNormalizedPosition = 0;
        RefreshShopList();
        RefreshMissionList();
    }

    /// <summary>
    /// 刷新商城商品列表
    /// </summary>
    private void RefreshShopList()
    {
        _listViewShop.Clear();
        var lvDevices = Cfg.FissionShop.GetBaseDeviceInShop();
        for (int i = 0; i < lvDevices.Count; i++)
        {
            var shopDevice = lvDevices[i];
            // A negative filter keeps every device, 0 keeps show_type 0 or 10, and any other value
            // keeps only an exact show_type match; with filter 2, for example, a device with
            // show_type 10 is skipped.
            if(_filterType >= 0){
                if(_filterType == 0){// 基础
                    if(shopDevice.show_type == 0 || shopDevice.show_type == 10){// 基础装置==颗粒装置+链接装置

                    }
                    else{
                        continue;
                    }
                }
                else{// 促进装置=促进装置，产出装置=产出装置
                    if(shopDevice.show_type != _filterType){
                        continue;
                    }
                }
            }
            var item = _listViewShop.AddItem<_FissionStationCardItem>();
            item.RefreshShopItem(shopDevice, true);
            // Passing false keeps the item's local layout values inside the content that the
            // arrows scroll.
            item.transform.SetParent(Content1, false);
        }
    }

    /// <summary>
    /// 刷新快捷安装列表
    /// </summary>
    private void RefreshMissionList()
    {
        _listViewQuickInstall.Clear();
        // The current filter is passed through, so the same button narrows this list and the shop
        // list.
        var miss = Cfg.FissionShop.GetQuickInstallItems(_filterType);
        // Order is: installable offers first, then higher particle_num per cost_coin2, then lower
        // id. For example, 300 particles for 100 coin (3.0) comes after 200 for 50 (4.0) when both
        // are installable.
        miss.Sort((cfg_fission_quick_install a, cfg_fission_quick_install b) => 
        {
            var canQuickInstallA = Singleton<FissionSpaceStationInfo>.Instance.CanQuickInstall(a);
            var canQuickInstallB = Singleton<FissionSpaceStationInfo>.Instance.CanQuickInstall(b);
            if(canQuickInstallA != canQuickInstallB){
                return canQuickInstallA ? -1 : 1;
            }
            var unitParticleNumA = (float)a.particle_num / a.cost_coin2;
            var unitParticleNumB = (float)b.particle_num / b.cost_coin2;
            if(unitParticleNumA != unitParticleNumB){
                return unitParticleNumA > unitParticleNumB ? -1 : 1;
            }
            // The id comparison keeps the order deterministic when the first two keys tie.
            return a.id.CompareTo(b.id);
        });
        for (int i = 0; i < miss.Count; i++)
        {
            _listViewQuickInstall.AddItem<_FissionQuickInstallItem>().Refresh(miss[i]);
        }
    }

    private void OnDeviceCoinUpdate()
    {
        if (DialogManager.IsDialogShown<_D_FissionStation>())
        {
            // Only an open dialog with this tab active rebuilds, so a hidden tab ignores the
            // events.
            if (gameObject.activeInHierarchy)
            {
                OnShow();
            }
        }
    }
}

/// <summary>
/// One quick-install offer row: a title, the device box cost with its owned/needed count, a cost
/// list, and an install button that is swapped for the not-enough marker when CanQuickInstall is
/// false.
/// </summary>
internal class _FissionQuickInstallItem : ListItem
{
    private Text _textTitle;
    private Image _iconDeviceBox;
    private Button _btnDeviceBox;
    private Text _textDeviceBoxCount;
    private Button _btnSubmit;
    private GameObject _objNotEnough;
    private ListView _listViewCost;
    private cfg_fission_quick_install _data;

    public override void OnCreate()
    {
        _textTitle = transform.Find<Text>("Image/TextTitle");
        _iconDeviceBox = transform.Find<Image>("IconDeviceBox");
        _btnDeviceBox = transform.Find<Button>("IconDeviceBox");
        _textDeviceBoxCount = transform.Find<Text>("IconDeviceBox/TextCount");
        _btnSubmit = transform.Find<Button>("ButtonInstall");
        _objNotEnough = transform.Find("ObjNotEnough").gameObject;
        _listViewCost = ListView.Create<_FissionQuickInstallCostItem>(transform.Find("Scroll View"));

        _btnSubmit.onClick.AddListener(() =>
        {
            // Sends the install for the current offer; the callback turns the returned particle
            // and coin amounts into a rewards dialog.
            Singleton<FissionSpaceStationInfo>.Instance.FissionQuickInstall(_data.id, (particle, returnCoin) =>
            {
                var items = new List<P_Item>();
                // Only positive amounts are listed; when both are zero, the dialog gets an empty
                // list.
                if (particle > 0)
                {
                    items.Add(new P_Item
                    {
                        id = 70011,
                        count = particle
                    });
                }
                if (returnCoin > 0)
                {
                    items.Add(new P_Item
                    {
                        id = 70010,
                        count = returnCoin
                    });
                }
                DialogManager.Show<_D_ShowRewards>().ShowCustonRewards(items, Lang.Get("快捷安装"), Lang.Get("获得以下道具"), Lang.Get("确定"));
            });
        });
        _btnDeviceBox.onClick.AddListener(() =>
        {
            // The tip uses the same box id and required count that Refresh displays.
            var item = _data.GetCostDeviceBox();
            DialogManager.Show<_D_ItemTip>().OnShow(item.id, item.count, _btnDeviceBox.transform.position, true, null);
        });
    }

    public void Refresh(cfg_fission_quick_install data)
    {
        // _data is stored first because the button listeners and CheckCondEnough read it.
        this._data = data;

        _textTitle.text = string.Format(data.desc, GLobal.NumFormat(data.particle_num));
        var deviceBox = data.GetCostDeviceBox();
        _iconDeviceBox.sprite = Cfg.Item.GetItemIcon2(deviceBox.id);
        var deviceBoxCount = Singleton<BagInfo>.Instance.GetItemCount(deviceBox.id);
        // The owned count is green when it meets the requirement and red otherwise; for example, 2
        // owned of 3 needed shows a red 2/3.
        _textDeviceBoxCount.text = Lang.Get("<color={2}>{0}</color>/{1}",
            GLobal.NumFormat(deviceBoxCount), GLobal.NumFormat(deviceBox.count),
            deviceBoxCount >= deviceBox.count ? "#00ff00" : "#ff0000");
        _listViewCost.Clear();
        // The coin cost always comes first, followed by one entry per required card.
        _listViewCost.AddItem<_FissionQuickInstallCostItem>().RefreshCoin(data.cost_coin2);
        var cardList = data.GetCostCards();
        for (int i = 0; i < cardList.Count; i++)
        {
            _listViewCost.AddItem<_FissionQuickInstallCostItem>().RefreshDevice(cardList[i]);
        }
        CheckCondEnough();
    }

    private void CheckCondEnough()
    {
        var enough = Singleton<FissionSpaceStationInfo>.Instance.CanQuickInstall(_data);
        // The install button and the not-enough marker are always shown opposite to each other.
        _btnSubmit.gameObject.SetActive(enough);
        _objNotEnough.SetActive(!enough);
    }
}
