/*
 * Shows the VIP shop tab: the shop level and exp bar, a countdown to the next restock, and the
 * goods list, which can be scrolled to one highlighted item. OnShow(itemid) refreshes the shared
 * VipShopInfo data and then runs GetVipShopInfo, RefreshInfo and RefreshItems in that order. The
 * chain ends with the Move coroutine, which scrolls the list. Shop events rerun the same chain
 * with needJump false, so background updates rebuild the list without scrolling. _pos and _isMove
 * let the scroll listener tell the tab's own scrolling apart from user drags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _MallShopTab : TabViewBase
{
    private ListView _listView;
    private Text _intimacy;
    private Slider _intimacyProc;
    private Text _intimacyProcText;
    private Text _shopRefreshTime;
    private _SetFunctionEnable _useFirst;

    private List<P_VipShopInfo> _infos;
    private VShopInfo _vipShopInfo;
    /// <summary>
    /// Passed to MallUtils when picking goods; saved per user id in PlayerPrefs and on by default.
    /// </summary>
    public bool UseFirst = false;
    public static _MallShopTab Instance;

    private bool _needJump;
    private long _refreshTime = 0;
    /// <summary>
    /// Sell item id to highlight and scroll to; 0 means none.
    /// </summary>
    private int _itemIdForEffect = 0;
    /// <summary>
    /// Content Y recorded after the last programmatic scroll, used as the reference for spotting
    /// user drags.
    /// </summary>
    private float _pos = 0;
    private RectTransform _content;
    private bool _isMove = false;
    /// <summary>
    /// Height of one row of three cards, used to turn a row number into a scroll offset.
    /// </summary>
    private float _cardHign = 283;

    public override void OnCreate()
    {
        _intimacy = transform.Find<Text>("Banner/Text_intimacy");
        _intimacyProc = transform.Find<Slider>("Banner/Slider_intimacyProc");
        _intimacyProcText = transform.Find<Text>("Banner/Slider_intimacyProc/Text_intimacyProcText");
        _shopRefreshTime = transform.FindText("Text");
        _useFirst = new _SetFunctionEnable(transform.Find("List/UseFirst"));
        _content = transform.Find<RectTransform>("Scroll View/Viewport/Content");
        var scrollView = transform.Find<Transform>("Scroll View");
        _listView = ListView.Create<GoodsItem>(scrollView);
        Instance = this;
        _infos = new List<P_VipShopInfo>();
        _vipShopInfo = new VShopInfo();
        UseFirst = PlayerPrefs.GetInt(User.Uid + "useFirst", 1) == 1;
        _useFirst.OnEnableClick(() =>
        {
            PlayerPrefs.SetInt(User.Uid + "useFirst", 1);
            UseFirst = true;
            RefreshItems();
        }).OnDisableClick(() =>
        {
            PlayerPrefs.SetInt(User.Uid + "useFirst", 0);
            UseFirst = false;
            RefreshItems();
        });
        _useFirst.SetDefaultState(UseFirst);

        TimeManager.Instance.TimePassSecond += (ts) =>
        {
            if (_refreshTime - TimeManager.ServerTimestamp >= 0)
            {
                _shopRefreshTime.text = Lang.Get("商城下一批货物到达") + "  " + GLobal.TimeFormat(_refreshTime - 
                     TimeManager.ServerTimestamp);
            }
            else
            {
                _shopRefreshTime.text = Lang.Get("下一批货物即将到达");
            }
        };

        _listView.ScrollRect.onValueChanged.AddListener((value) =>
        {
            if (_isMove)
            {
                return;
            }
            
            // The highlight is closed in either case: the content has moved more than 275 from the
            // recorded position, or that position is out of range. After a scroll to the top, a
            // move of more than 10 is enough.
            if (Mathf.Abs(_pos - _content.localPosition.y) > 275 || _pos < -1 || _pos > _content.rect.height)
            {
                EventCenter.Instance.CloseGoodItemEffect.Broadcast();
            }

            if (Mathf.Abs(_pos) < 0.01 && Mathf.Abs(_pos - _content.localPosition.y) > 10)
            {
                EventCenter.Instance.CloseGoodItemEffect.Broadcast();
            }
        });
        EventCenter.Instance.UpdateVipShop.AddListener(() =>
        {
            GetVipShopInfo(false);
        });

        EventCenter.Instance.BuyShopItem.AddListener(() =>
        {
            _itemIdForEffect = 0;
            GetVipShopInfo(false);
        });

        EventCenter.Instance.ServerBuffStateChange.AddListener(() =>
        {
            GetVipShopInfo(false);
        });

        // A server push with opcode 2030 triggers the same quiet reload as the other shop events.
        EventCenter.Instance.Push.AddListener((opcode, data) =>
        {
            if (opcode == 2030)
            {
                GetVipShopInfo(false);
            }
        });

        EventCenter.Instance.CloseGoodItemEffect.AddListener(() =>
        {
            _itemIdForEffect = 0;
        });
    }

    public override void OnShow()
    {
        // Reuses the current highlight target, which stays set until a purchase, a close or a
        // scroll clears it.
        OnShow(_itemIdForEffect);
    }
    public void OnShow(int itemid)
    {
        _itemIdForEffect = itemid;
        _needJump = true;
        _isMove = false;
        Singleton<VipShopInfo>.Instance.Refresh(() =>
        {
            GetVipShopInfo();
        });
    }

    public void RefreshInfo()
    {
        _intimacy.text = string.Format(Lang.Get("VIP{0}"), Singleton<VipShopInfo>.Instance.GetShopInfo().shop_level);
        // Below max VIP, the bar shows exp against the next level's requirement: 150 exp with 300
        // needed shows 150/300 and a half bar. The float cast avoids integer division to 0. At max
        // level, exp is shown against the total and the bar is full.
        if (_vipShopInfo.shop_level < Cfg.Vip.MaxVip())
        {
            var nextCount = Cfg.Vip.GetExp(_vipShopInfo.shop_level + 1);
            _intimacyProcText.text = _vipShopInfo.shop_exp + "/" + nextCount;
            _intimacyProc.value = (float) _vipShopInfo.shop_exp / nextCount;
        }
        else
        {
            _intimacyProcText.text = _vipShopInfo.shop_exp + "/" + Cfg.Vip.GetSumExp();
            _intimacyProc.value = 1;
        }

        RefreshItems();
    }

    public void RefreshItems()
    {
        FilterItem();
        var length = 0;
        var indexToAdd = 0;
        var isIndexToAdd = false;
        _listView.Clear();
        MallUtils.FilterItem(_infos);
        var sellitemlist = MallUtils.GetSellItemsInNormalShop(_infos, UseFirst);
        Singleton<VipShopInfo>.Instance.RefreshSellItemsInNormalShop(sellitemlist);
        foreach (var item in sellitemlist)
        {
            var isEffect = false;

            
            // Only the first entry matching the target is highlighted. indexToAdd counts the
            // entries before it, so it equals the list length when nothing matches.
            if (item.sell_itemid == _itemIdForEffect && !isIndexToAdd)
            {
                isEffect = true;
                isIndexToAdd = true;
            }
            if (!isIndexToAdd)
                indexToAdd++;
            _listView.AddItem<GoodsItem>().RefreshItem(item,  isEffect);
        }

        length = sellitemlist.Count;
        
        
        StartCoroutine(Move(indexToAdd, length));
    }

    IEnumerator Move(int index,int count)
    {
        yield return new _WaitForSeconds(0.1f);
        if (_needJump == false)
        {
            yield break;
        }

        // With no target, or a target not found in the list, the list falls back to scrolling to
        // the top.
        if (_itemIdForEffect == 0 || index >= count)
        {
            index = 0;
            count = 0;
        }

        // Indices below 6 lie in the first two rows of three, so the list is simply scrolled to
        // the top.
        if (index < 6 || index > count)
        {
            _isMove = true;
            _content.DOLocalMoveY(0, 0.05f).OnComplete(() =>
            {
                _pos = 0;
                _isMove = false;
                if (_itemIdForEffect > 0)
                {
                    EventCenter.Instance.OpenGoodItemEvent.Broadcast();
                }
            });
        }
        else
        {
            _isMove = true;
            // The content is scrolled up by line minus 2 rows. For example, index 7 is row 3 and
            // moves the content to 283.
            int line = index / 3 + 1;
            _content.DOLocalMoveY((line - 2) * _cardHign, 0.05f).OnComplete(() =>
            {
                // _pos takes the settled position, and only then is the highlight effect opened.
                _pos = _content.localPosition.y;
                _isMove = false;
                if (_itemIdForEffect > 0)
                {
                    EventCenter.Instance.OpenGoodItemEvent.Broadcast();
                }
            });
        }
    }

    public override void OnClose()
    {
        _itemIdForEffect = 0;
        EventCenter.Instance.CloseGoodItemEffect.Broadcast();
    }


    public void GetVipShopInfo(bool needJump = true)
    {
        // needJump false keeps event-driven reloads from scrolling the list.
        _needJump = needJump;
        _infos = Singleton<VipShopInfo>.Instance.GetSellInfo();
        _vipShopInfo = Singleton<VipShopInfo>.Instance.GetShopInfo();
        _refreshTime = Singleton<VipShopInfo>.Instance.GetShopInfo().refresh_ts;
        _shopRefreshTime.text = Lang.Get("商城下一批货物到达") + "  " + GLobal.TimeFormat(_refreshTime -
                                                                                  TimeManager.ServerTimestamp);
        RefreshInfo();
    }

    public void FilterItem() //过滤不需要展示的东西
    {
        // Iterating backwards keeps indices valid while entries are removed. Entries of types 1, 5
        // and -1, and any with max_buy 0, are dropped.
        for (int i = _infos.Count - 1; i >= 0; i--)
        {
            var item = _infos[i];
            if (item.type == 1 ||
                item.type == 5 ||
                item.type == -1 ||
                item.max_buy == 0)
            {
                _infos.Remove(item);
            }
        }

        var list = new List<int>();

        for (int i = 0; i < _infos.Count; i++)
        {
            var item = _infos[i];
            if (item.type == 6)
                list.Add(item.sell_itemid);
        }


        // Next, any type 3 or 4 entry whose sell item id is also offered by a type 6 entry is
        // dropped, so that item appears only as type 6.
        for (int i = _infos.Count - 1; i >= 0; i--)
        {
            if (list.Contains(_infos[i].sell_itemid) &&
                (_infos[i].type == 3 || _infos[i].type == 4)) 

                _infos.RemoveAt(i);
        }
    }
}
