/*
 * Three UI pieces for a fission space station dialog. The first is a cost row that shows either a
 * coin requirement or a device requirement and checks it against stock. The second is a rank tab
 * that lists activity rankings, ticks a countdown each second and slides a reward panel in and
 * out. The third is the install-room tab, which fills a filterable, paged shop list and a store
 * grid from config and FissionSpaceStationInfo. It also offers find, copy, add and destroy helpers
 * for cards, plus a coin display that can be shifted temporarily without touching the bag.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cost row in a quick-install list; whichever Refresh method ran last sets its mode, and that
/// mode decides both the tooltip on click and the stock source used by IsCondEnough.
/// </summary>
internal class _FissionQuickInstallCostItem : ListItem
{
    private Image _icon;
    private Image _iconQua;
    private JDText _textName;
    private JDText _textCount;
    private JDText _textDeviceCount;
    private Button _btn;
    private P_Item _needItem;
    /// <summary>
    /// One of RefreshCoin or RefreshDevice must run before a click or IsCondEnough, because both
    /// read _needItem, which starts null.
    /// </summary>
    private bool _isDevice;

    public override void OnCreate()
    {
        _icon = transform.Find<Image>("Icon");
        _iconQua = transform.Find<Image>("Qua");
        _textName = transform.Find<JDText>("Text");
        _textCount = transform.Find<JDText>("TextCount");
        _textDeviceCount = transform.Find<JDText>("TextDeviceCount");
        // The button is looked up on the same "Icon" node as the image, so the icon itself is the
        // clickable area.
        _btn = transform.Find<Button>("Icon");
        _btn.onClick.AddListener(() =>
        {
            // The device tooltip passes 810 plus the device id, matching RefreshDevice's
            // ItemForShow call; the coin tooltip passes the item id and the required count.
            if (_isDevice)
            {
                DialogManager.Show<_D_ItemTip>().OnShow(810, _needItem.id, _btn.transform.position, true, null);
            }
            else
            {
                DialogManager.Show<_D_ItemTip>().OnShow(_needItem.id, _needItem.count, _btn.transform.position, true, null);
            }
        });
    }

    /// <summary>
    /// Coin mode: stores a P_Item with the coin id 70010 (the same id SetCoin reads from the bag)
    /// and the needed count, then shows the plain count text and hides the have/need text.
    /// </summary>
    public void RefreshCoin(int coinCount)
    {
        _needItem = new P_Item()
        {
            id = 70010,
            count = coinCount
        };
        _isDevice = false;

        var itemShow = ItemForShow.Create(70010, coinCount);
        _icon.sprite = itemShow.GetIcon();
        _iconQua.color = _ColorConfig.GetQuaColorHSV(itemShow.GetQua());
        _textName.text = itemShow.GetName();
        _textCount.text = itemShow.GetCountText();
        _textCount.transform.gameObject.SetActive(true);
        _textDeviceCount.transform.gameObject.SetActive(false);
    }

    public void RefreshDevice(P_Item item)
    {
        _needItem = item;
        _isDevice = true;

        // Unlike RefreshCoin, ItemForShow is built from 810 and the device id, so the row's count
        // comes from the have/need text below rather than GetCountText.
        var itemShow = ItemForShow.Create(810, item.id);   
        _icon.sprite = itemShow.GetIcon();
        _iconQua.color = _ColorConfig.GetQuaColorHSV(itemShow.GetQua());
        _textName.text = itemShow.GetName();
        var have = Singleton<FissionSpaceStationInfo>.Instance.GetItemCount(item.id);
        // Rich-text have/need label: with 3 held and 5 needed it yields
        // "<color=#ff0000>3</color>/5"; with 5 or more held the colour is #00ff00.
        _textDeviceCount.text = string.Format("<color={2}>{0}</color>/{1}", have, item.count,
            have >= item.count ? "#00ff00" : "#ff0000");
        _textCount.transform.gameObject.SetActive(false);
        _textDeviceCount.transform.gameObject.SetActive(true);
    }

    /// <summary>
    /// Device mode counts stock in FissionSpaceStationInfo and coin mode counts it in BagInfo;
    /// holding exactly the needed amount counts as enough.
    /// </summary>
    public bool IsCondEnough()
    {
        if (_isDevice)
        {
            return Singleton<FissionSpaceStationInfo>.Instance.GetItemCount(_needItem.id) >= _needItem.count;
        }
        else
        {
            return Singleton<BagInfo>.Instance.GetItemCount(_needItem.id) >= _needItem.count;
        }
    }
}

/// <summary>
/// Rank tab: the list, a per-second countdown and a reward view attached under RankView, which is
/// revealed by moving RankView up by nearly its own height.
/// </summary>
public class _FissionStationRankTab : TabViewBase
{
    private int _aid;
    private ObjectGroup _ui;
    private ActInfo_ActivityRank _actInfo;
    ListView list;
    private _Activity_Rank_Inf _reward;
    private RectTransform _mainView;
    private float _moveDistance;

    private JDText _textDesc;
    private JDText _textLeftTime;
    private Button _btnShowReward;

    public override void OnCreate()
    {
        // Labels and views come from the _D_FissionStation dialog's object group rather than this
        // tab's transform, so that dialog instance must exist before OnCreate runs.
        _ui = DialogManager.GetInstanceOfDialog<_D_FissionStation>().GetObjectGroup();
        var rankScroll = transform.Find<Transform>("RankView/Rank_01/ScrollView");
        list = ListView.Create<_ActRankItem>(rankScroll);

        _textDesc = _ui.Get<JDText>("TextActDesc");
        _textLeftTime = _ui.Get<JDText>("TextActLeftTime");
        _btnShowReward = _ui.Get<Button>("BtnShowActReward");

        _mainView = _ui.Get<RectTransform>("RankView");
        // Slide offset: with a RankView height of 600, CheckRankReward moves it up to 595, and the
        // reward view placed at local -597 ends up 2 units below RankView's resting spot.
        _moveDistance = _mainView.rect.height - 5;

        _actInfo = Singleton<FissionSpaceStationInfo>.Instance.RankInfo;
        // _aid is only used to request an activity update each time the tab is shown.
        _aid = 2065;

        InitListener();
    }

    public override void OnShow()
    {
        InitUi();
        // Cached data is drawn first; UpdateUi also listens to FissionParticleRankUpdate, so the
        // list redraws whenever that event fires.
        Singleton<ActivityManager>.Instance.RequestUpdateActivityById(_aid);
    }

    void InitListener()
    {
        EventCenter.Instance.FissionParticleRankUpdate.AddListener(UpdateUi);
        // Subscribed once and never removed here, which is why UpdateTime returns early when the
        // tab's object is inactive.
        TimeManager.Instance.TimePassSecond += UpdateTime;
        _btnShowReward.onClick.AddListener(CheckRankReward);
    }

    /// <summary>
    /// Picks the first state that applies: no rank info, not yet started, before rewardTs (reward
    /// countdown), LeftTime not negative (activity countdown), otherwise ended.
    /// </summary>
    void UpdateTime(long stamp)
    {
        if (gameObject == null || !gameObject.activeInHierarchy)
        {
            return;
        }
            
        if (_actInfo == null)
        {
            _textLeftTime.text = Lang.Get("活动已经结束");
            return;
        }
         
        if (stamp - _actInfo._data.startts < 0)
        {
            _textLeftTime.text = GlobalUtils.GetActivityStartTimeDesc(_actInfo._data.startts);
            return;
        }

        if (_actInfo.rewardTs - TimeManager.ServerTimestamp > 0)
        {
            // The (0,0,seconds) constructor normalises the total, e.g. 90061 seconds left becomes
            // 1 day, 1 hour, 1 minute and 1 second.
            TimeSpan t = new TimeSpan(0, 0, (int)(_actInfo.rewardTs - TimeManager.ServerTimestamp));
            _textLeftTime.text = string.Format(Lang.Get("领奖倒计时 {0}天{1}小时{2}分{3}秒"), t.Days, t.Hours, t.Minutes, t.Seconds);
            return;
        }

        if (_actInfo.LeftTime >= 0)
        {
            TimeSpan t = new TimeSpan(0, 0, (int)_actInfo.LeftTime);
            _textLeftTime.text = string.Format(Lang.Get("活动倒计时 {0}天{1}小时{2}分{3}秒"), t.Days, t.Hours, t.Minutes,
                t.Seconds);
            return;
        }

        _textLeftTime.text = Lang.Get("活动已经结束");
    }

    void InitUi()
    {
        // Each show resets the slide to the closed position and scrolls the rank list back to the
        // top.
        _mainView.localPosition = Vector3.zero;
        list.ScrollRect.verticalNormalizedPosition = 1;
        _textDesc.text = Lang.Get("领奖日持续1天，期间无法操作装置；\n" +
                                   "活动后清空积累的裂变粒子数量；\n" +
                                   "逾期未领取的奖励将以邮件形式补偿给各位指挥官；");
        UpdateTime(TimeManager.ServerTimestamp);
        UpdateUi();
        // The multi-line description is set just before this call, so the layout is rebuilt at
        // once to size its rect correctly.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_textDesc.rectTransform);
    }

    /// <summary>
    /// RankInfo is re-read from the singleton on every call; if it is null the method returns
    /// before clearing, so any earlier rows stay on screen.
    /// </summary>
    void UpdateUi()
    {
        _actInfo = Singleton<FissionSpaceStationInfo>.Instance.RankInfo;
        if (_actInfo == null)
        {
            return;
        }
        list.Clear();
        // Rows follow _userData order; each row's displayed rank and rank level come from that
        // entry's cur_rank.
        for (int i = 0, imax = _actInfo._userData.Count; i < imax; i++)
        {
            var rank = _actInfo._userData[i].cur_rank;
            list.AddItem<_ActRankItem>().Refresh(_actInfo._userData[i], rank, _actInfo.GetRankLv(rank));
        }

        RefreshRankReward();
    }

    void RefreshRankReward()
    {
        var strRankDesc = Lang.Get("裂变粒子累计排奖励");
        var rewardTime = TimeManager.ToServerDateTime(_actInfo.rewardTs);
        var strReward = string.Format(Lang.Get("{0}开启"), rewardTime.ToString("HH:mm"));

        // Built lazily on the first refresh: RewardView is reparented under RankView, placed just
        // below it and given the behaviour once; later calls only re-run OnShow.
        if (_reward == null)
        {
            var go = _ui.Get<RectTransform>("RewardView").gameObject;
            go.transform.SetParent(_mainView);
            go.transform.localPosition = new Vector3(0, -_mainView.rect.height + 3, 0);
            _reward = go.AddBehaviour<_Activity_Rank_Inf>();
            _reward.SetCloseCb(CloseRankReward);
        }
        // GetRewardById is handed over as a callback, along with whether my rank reward has
        // already been claimed.
        _reward.OnShow(_actInfo._rewardData, strRankDesc,
            _actInfo._rewardLv, strReward, _actInfo.IsOpen(), 
            Singleton<FissionSpaceStationInfo>.Instance.GetRewardById,
            _actInfo._myInfo.rankItem.hasGet);
    }

    public void CheckRankReward()
    {
        // Both slide methods start a 0.5 s DOTween move on RankView; neither kills a tween already
        // running.
        _mainView.DOLocalMoveY(_moveDistance, 0.5f);
    }

    public void CloseRankReward()
    {
        _mainView.DOLocalMoveY(0, 0.5f);
    }
}

/// <summary>
/// Install-room tab: shop cards in Content1 (horizontal pages), owned store cards in Content2 (a
/// four-column grid), a coin label and a full-screen block toggle.
/// </summary>
public class _FissionStationRoom : TabViewBase
{
    private Text _txtLv;
    private GameObject[] _objShopStars;
    private Button _btnTip;
    private Text _txtCoin;
    private Transform _tansCoin;

    private ListView _listViewShop;
    private ListView _listViewStore;
    public RectTransform Content1;
    public RectTransform Content2;
    public Transform Content;
    private P_FissionStationShopInfo _info;
    public _FissionStationCardPanel Panel;
    public Vector3 _btnFreePos;
    private GameObject _objBlock;
    private _FissionShopFilterBtn[] _btnFilters;
    /// <summary>
    /// -1 shows every shop item, 0 matches show_type 0 or 10, and any other value must equal
    /// show_type exactly.
    /// </summary>
    private int _filterType = -1;
    private float _listAnimeTime = 0.3f;
    private Button _btnMoveToLeft;
    private Button _btnMoveToRight;
    private Tween _listAnime;
    private float _shopListViewLength;

    private int _coinCount;
    /// <summary>
    /// Coin figure shown while AddTempCoin applies pending changes; SetCoin resets it to the real
    /// bag count.
    /// </summary>
    private int _tempCoinCount;

    /// <summary>
    /// Copies of shop cards made by FindItem; DestroyItem removes and destroys them from here.
    /// </summary>
    List<_FissionStationCardItem> _copyStationCardItem = new List<_FissionStationCardItem>();
    Vector3 _startPos1 = new Vector3(-244f, -117f, 0);
    /// <summary>
    /// Top-left slot and cell spacing of the store grid used by GetNextStorePos.
    /// </summary>
    Vector3 _startPos2 = new Vector3(-244f, -152f, 0);
    private float spacingX = 161f;
    private float spacingY = 219f;

    /// <summary>
    /// Uses fields that Awake assigns (_btnTip, the list views, the arrow buttons), so Awake must
    /// have run first.
    /// </summary>
    public override void OnCreate()
    {
        _btnTip.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(HelpType.FissionShop, _btnTip.transform.position, Direction.LeftDown, 323);
        });

        // One page equals the viewport width; each arrow click shifts Content1 by that much.
        _shopListViewLength = _listViewShop.ScrollRect.viewport.rect.width;
        _btnMoveToLeft.onClick.AddListener(() =>
        {
            // Kills any running page tween so repeated clicks start from the current position
            // instead of stacking moves.
            if (_listAnime != null)
            {
                _listAnime.Kill();
                _listAnime = null;
            }
            // Moving Content right reveals earlier items; the 0.02 and 0.98 thresholds stop paging
            // past the two ends.
            if (_listViewShop.ScrollRect.horizontalNormalizedPosition < 0.02f)
                return;
            _listAnime = Content1.DOLocalMoveX(Content1.localPosition.x + _shopListViewLength, _listAnimeTime);
        });
        _btnMoveToRight.onClick.AddListener(() =>
        {
            if (_listAnime != null)
            {
                _listAnime.Kill();
                _listAnime = null;
            }
            if (_listViewShop.ScrollRect.horizontalNormalizedPosition > 0.98f)
                return;
            _listAnime = Content1.DOLocalMoveX(Content1.localPosition.x - _shopListViewLength, _listAnimeTime);
        });

        EventCenter.Instance.SpaceCoinRefresh.AddListener(SetCoin);
        EventCenter.Instance.FissionSpaceStationUpdate.AddListener(() =>
        {
            // Station updates only rebuild this tab while the dialog is open.
            if (DialogManager.IsDialogShown<_D_FissionStation>())
            {
                OnShow();
            }
        });
        EventCenter.Instance.FissionStationFilterBtnUpdate.AddListener(RefreshShopFilter);
        EventCenter.Instance.FissionShopUpdate.AddListener(RefreshShopList);
        EventCenter.Instance.FissionShopLvUp.AddListener(() =>
        {
            SetBaseInfo();
            RefreshShopList();
        });
    }

    public override void OnShow()
    {
        _info = Singleton<FissionSpaceStationInfo>.Instance.FissionStationInfo.shop_info;
        SetBlock(false);
        SetBaseInfo();
        SetCoin();
        RefreshShopList();
        RefreshStoreList();
        Panel.Hide();
    }

    public void SetBaseInfo()
    {
        SetLvStar(_info.shop_level);
        // Level 1 shows the bare title; higher levels add "Lv.N".
        _txtLv.text = _info.shop_level == 1 ? Lang.Get("安装室") : Lang.Get("安装室 Lv.{0}", _info.shop_level);
    }

    private void SetLvStar(int lv)
    {
        // Lights the first lv of the six stars, e.g. level 3 shows three; levels above 6 simply
        // light all.
        for (var i = 0; i < _objShopStars.Length; i++)
        {           
            _objShopStars[i].SetActive(i < lv);
        }
    }

    public void SetCoin()
    {
        long count = Singleton<BagInfo>.Instance.GetItemCount(70010);
        // The bag count is a long and is narrowed to int here.
        _coinCount = (int)count;
        _tempCoinCount = _coinCount;
        _txtCoin.text = Lang.Get("空间币数量:{0}", _coinCount);
    }

    /// <summary>
    /// Example: with 100 coins, AddTempCoin(-30) shows 70 while the bag still holds 100, until
    /// SetCoin runs again.
    /// </summary>
    public void AddTempCoin(int count)
    {
        _tempCoinCount += count;
        _txtCoin.text = Lang.Get("空间币数量:{0}", _tempCoinCount);
    }

    /// <summary>
    /// Rebuilds the whole shop list from config on each call, skipping entries that fail the
    /// current filter.
    /// </summary>
    void RefreshShopList()
    {
        _listViewShop.Clear();
        var list = Cfg.FissionShop.GetBaseDeviceInShop();
        for (int i = 0; i < list.Count; i++)
        {
            var item = list[i];
            if (_filterType >= 0)
            {
                if (_filterType == 0)
                {
                    if (item.show_type != 0 && item.show_type != 10)
                    {
                        continue;
                    }
                }
                else
                {
                    if (item.show_type != _filterType)
                    {
                        continue;
                    }
                }  
            }

            var cell = _listViewShop.AddItem<_FissionStationCardItem>();
            cell.RefreshShopItem(item);
            cell.transform.SetParent(Content1, false);
        }
    }

    public void RefreshStoreList()
    {
        _listViewStore.Clear();
        _listViewShop.ScrollRect.horizontalNormalizedPosition = 0;
        var list = Singleton<FissionSpaceStationInfo>.Instance.StoreItems;
        // Sorts the singleton's StoreItems list itself in place by ascending id before the cards
        // are built.
        list.Sort((a, b) => a.id - b.id);

        for (var i = 0; i < list.Count; i++)
        {          
            var cell = _listViewStore.AddItem<_FissionStationCardItem>();
            cell.RefreshStoreItem(list[i]);
            cell.transform.SetParent(Content2, false);
        }   
    }

    public Vector3 GetCoinEndPos()
    {
        return _tansCoin.position;
    }

    /// <summary>
    /// The next free slot index equals the current card count: with 5 cards, row 1 and col 1 give
    /// (-83, -371), which is then mapped from tran's local space into parent's space.
    /// </summary>
    public Vector3 GetNextStorePos(Transform tran, Transform parent)
    {
        var count =_listViewStore._listItems.Count;
        var row = count / 4;
        var col = count % 4;
        var pos = new Vector3(_startPos2.x + col * spacingX, _startPos2.y - row * spacingY, 0);
        return parent.InverseTransformPoint(tran.TransformPoint(pos));
    }

    /// <summary>
    /// Place 1 searches store cards by Info.id and returns the card itself; any other place
    /// searches shop cards by Info.deviceId and returns a tracked copy set at the original's world
    /// position; null if nothing matches.
    /// </summary>
    public _FissionStationCardItem FindItem(int id, int place)
    {
        if (place == 1)
        {
            for (var i = 0; i < _listViewStore._listItems.Count; i++)
            {
                var item = _listViewStore._listItems[i] as _FissionStationCardItem;
                if (item == null)
                {
                    continue;
                }
                if (item.Info.id == id)
                {
                    return item;
                }
            }
        }
        else
        {
            for (int i = 0; i < _listViewShop._listItems.Count; i++)
            {
                var item = _listViewShop._listItems[i] as _FissionStationCardItem;
                if (item == null)
                {
                    continue;
                }
                if (item.Info.deviceId == id)
                {
                    var ret = item.Copy();
                    _copyStationCardItem.Add(ret);
                    ret.transform.position = item.transform.position;
                    return ret;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Mirrors FindItem: place 1 removes the first store card with that id from its list, otherwise
    /// the first copy with that DeviceId is destroyed; each branch returns right after removing, so
    /// the loop never continues over the changed list.
    /// </summary>
    public void DestroyItem(int id, int place)
    {
        if (place == 1)
        {
            for (var i = 0; i < _listViewStore._listItems.Count; i++)
            {
                var item = _listViewStore._listItems[i] as _FissionStationCardItem;
                if (item == null)
                {
                    continue;
                }
                if (item.Info.id == id)
                {
                    _listViewStore.RemoveItem(item);
                    return;
                }
            }
        }
        else
        {
            for (int i = 0; i < _copyStationCardItem.Count; i++)
            {
                var item = _copyStationCardItem[i];
                if (item.DeviceId == id)
                {
                    _copyStationCardItem.Remove(item);
                    UnityEngine.Object.Destroy(item.gameObject);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Both branches fill the new card with RefreshStoreItem and pass needHide through; only the
    /// list and parent differ.
    /// </summary>
    public _FissionStationCardItem AddItem(P_FissionStationBaseInfo info, int place, bool needHide = false)
    {
        if (place == 1)
        {
            var node = _listViewStore.AddItem<_FissionStationCardItem>();
            node.RefreshStoreItem(info, needHide);
            node.transform.SetParent(Content2, false);
            return node;
        }
        else
        {
            var node = _listViewShop.AddItem<_FissionStationCardItem>();
            node.RefreshStoreItem(info, needHide);
            node.transform.SetParent(Content1, false);
            return node;
        }
    }

    public void SetBlock(bool block)
    {
        _objBlock.SetActive(block);
    }

    /// <summary>
    /// Same refresh as OnShow but leaves the block overlay and card panel as they are.
    /// </summary>
    public void ReShow()
    {
        _info = Singleton<FissionSpaceStationInfo>.Instance.FissionStationInfo.shop_info;
        SetBaseInfo();
        SetCoin();
        RefreshShopList();
        RefreshStoreList();
    }

    /// <summary>
    /// Opening sets device type 0 on every store card; closing calls CloseBattleEffect on each; an
    /// empty store does nothing.
    /// </summary>
    public void SetItemsBattleEffect(bool open)
    {
        if (_listViewStore == null || _listViewStore._listItems.Count <= 0) return;
        if (open)
        {
            for (var i = 0; i < _listViewStore._listItems.Count; i++)
            {
                var item = _listViewStore._listItems[i] as _FissionStationCardItem;
                if (item != null)
                {
                    item.SetDeviceType(0);
                }
            }
        }
        else
        {
            for (var i = 0; i < _listViewStore._listItems.Count; i++)
            {
                var item = _listViewStore._listItems[i] as _FissionStationCardItem;
                if (item != null)
                {
                    item.CloseBattleEffect();
                }
            }
        }
    }

    /// <summary>
    /// The filter menu content must have exactly four children: more would overrun the four-slot
    /// array, fewer would leave slots that the Init calls below still use.
    /// </summary>
    public override void Awake()
    {
        _txtLv = transform.Find<JDText>("Tip/Text");
        _objShopStars = new GameObject[]
        {
            transform.Find("Tip/Text/Star1/Image1").gameObject,
            transform.Find("Tip/Text/Star1/Image2").gameObject,
            transform.Find("Tip/Text/Star1/Image3").gameObject,
            transform.Find("Tip/Text/Star1/Image4").gameObject,
            transform.Find("Tip/Text/Star1/Image5").gameObject,
            transform.Find("Tip/Text/Star1/Image6").gameObject
        };
        _btnTip = transform.Find<Button>("Tip/ButtonTip");
        _txtCoin = transform.Find<JDText>("Tip/TextCount");
        _tansCoin = transform.Find("Tip/TextCount");
        var scroll1 = transform.Find<ScrollRect>("Scroll View1");
        Content1 = transform.Find<RectTransform>("Scroll View1/Viewport/Content");
        _listViewShop = ListView.Create<_FissionStationCardItem>(scroll1.transform);
        var scroll2 = transform.Find<ScrollRect>("Scroll View2");
        Content2 = transform.Find<RectTransform>("Scroll View2/Viewport/Content");
        _listViewStore = ListView.Create<_FissionStationCardItem>(scroll2.transform);
        Content = transform.Find("Content");
        Panel = new _FissionStationCardPanel(transform.Find("Tips"));
        Panel.Hide();
        _objBlock = transform.Find("Block").gameObject;
        _btnMoveToLeft = transform.Find<Button>("BtnLeft");
        _btnMoveToRight = transform.Find<Button>("BtnRight");
        _btnFilters = new _FissionShopFilterBtn[4];
        var btns = transform.Find("Menu/Viewport/Content");
        for (int i = 0; i < btns.childCount; i++)
        {
            var child = btns.GetChild(i).gameObject;
            _btnFilters[i] = child.AddBehaviour<_FissionShopFilterBtn>();
        }
        // Menu buttons, in child order, map to filter types 1, 3, 2 and 0.
        _btnFilters[0].Init(1);
        _btnFilters[1].Init(3);
        _btnFilters[2].Init(2);
        _btnFilters[3].Init(0);
        // Broadcasts -1, the no-filter value, to every listener of the filter event.
        EventCenter.Instance.FissionStationFilterBtnUpdate.Broadcast(-1);
    }

    /// <summary>
    /// The shop list jumps back to its first page before it is rebuilt with the new filter.
    /// </summary>
    void RefreshShopFilter(int filterType)
    {
        _filterType = filterType;
        _listViewShop.ScrollRect.horizontalNormalizedPosition = 0;
        RefreshShopList();
    }

    public override void OnClose()
    {
        // Closing always hides the block overlay so it cannot carry over into the next time the
        // tab is shown.
        _objBlock.SetActive(false);
    }
}
