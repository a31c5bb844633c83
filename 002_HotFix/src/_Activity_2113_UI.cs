/*
 * Runs the activity 2113 gift-shop panel. Three shelves of 4, 4 and 5 slots each use an
 * Activity2113ItemUI, and the player must pick exactly 1, 1 and 2 items from them. The picks are
 * kept in three lists. Slot clicks go through OnClickItem to AddItem or RemoveItem, which enforce
 * the shelf quota and flip the slot's state. The buy button sends the picks. OnShow reloads the
 * activity info, clears the picks and rebinds every slot. A per-second handler updates the time
 * text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _Activity_2113_UI : ActivityUI
{
    private Text _tittleText;
    /// <summary>
    /// Selected slots per shelf, in click order; buying reads element 0 of shelves 1 and 2 and
    /// elements 0 and 1 of shelf 3.
    /// </summary>
    private List<Activity2113ItemUI> _selectList1 = new List<Activity2113ItemUI>();
    private List<Activity2113ItemUI> _selectList2 = new List<Activity2113ItemUI>();
    private List<Activity2113ItemUI> _selectList3 = new List<Activity2113ItemUI>();

    /// <summary>
    /// Required picks per shelf, indexed by Type-1; buying needs these exact counts, not just at
    /// most.
    /// </summary>
    private int[] _buyMaxCount = new int[]
    {
        1,
        1,
        2
    };
    private Activity2113ItemUI[] _goodsList1;
    private Activity2113ItemUI[] _goodsList2;
    private Activity2113ItemUI[] _goodsList3;
    private Button _buyBtn;
    private Button _resetBtn;
    private Button _helpBtn;
    private Text _priceText;
    private Text _leftTimeText;

    private ActInfo_2113 _actInfo;
    /// <summary>
    /// Used both to fetch the activity info and to filter UpdateActivityUI events.
    /// </summary>
    private const int _aid = 2113;

    public override void OnCreate()
    {
        // InitRef must run first because InitEvent attaches listeners to the buttons it finds.
        InitRef();
        InitEvent();
    }

    void InitEvent()
    {
        // UpdateTime reads _actInfo, which is only assigned in InitData during OnShow.
        EventRemover.AddTimePassSecondEvent(UpdateTime);
        EventRemover.AddEvent<int>(EventCenter.Instance.UpdateActivityUI, (int aid) =>
        {
            // The panel reloads only for this activity and only while visible; reloading also
            // drops the current picks because OnShow clears them.
            if (aid == _aid && gameObject.activeSelf)
            {
                OnShow();
            }
        });
        _buyBtn.onClick.SetListener(() =>
        {
            if (_actInfo != null)
            {
                // The purchase goes through only when all three shelves hold exactly their quota.
                if (_selectList1.Count == _buyMaxCount[0]
                   && _selectList2.Count == _buyMaxCount[1]
                   && _selectList3.Count == _buyMaxCount[2])
                {
                    int id2 = _selectList2[0].Data.Id;
                    // Shelf 2 sends one id as an int, and shelf 3 sends its two ids joined by a
                    // comma, for example ids 7 and 9 become "7,9"; the Pay value comes from the
                    // shelf 1 pick.
                    string id3 = _selectList3[0].Data.Id + "," + _selectList3[1].Data.Id;
                    _actInfo.Buy(_selectList1[0].Data.Pay, _selectList1[0].Data.Id, id2, id3);
                    return;
                }
                // Only the first shelf that is short, checked in order 1, 2, 3, gets a message.
                if (_selectList1.Count != _buyMaxCount[0])
                {
                    MessageManager.Show(Lang.Get("礼物货柜须选购{0}件商品", _buyMaxCount[0]));
                }
                else if (_selectList2.Count != _buyMaxCount[1])
                {
                    MessageManager.Show(Lang.Get("赠品货柜1须选购{0}件商品", _buyMaxCount[1]));
                }
                else if (_selectList3.Count != _buyMaxCount[2])
                {
                    MessageManager.Show(Lang.Get("赠品货柜2须选购{0}件商品", _buyMaxCount[2]));
                }
            }
        });
        _resetBtn.onClick.SetListener(() =>
        {
            ClearAllSelectList();
        });
        _helpBtn.onClick.SetListener(() =>
        {
            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(HelpType.Act2113,
                _helpBtn.transform.position, Direction.LeftDown, 350f);
        });
    }

    void InitData()
    {
        // The info is cast to ActInfo_2113; clearing right after resets the previous picks' tips
        // before _OnShow rebinds the slots.
        _actInfo = (ActInfo_2113)Singleton<ActivityManager>.Instance.GetActivityInfo(_aid);
        ClearAllSelectList();
    }

    void InitRef()
    {
        // Fixed child paths; each shelf's slot count must not exceed the list GetGoodListByType
        // returns for its type, because slots are indexed by position.
        _goodsList1 = new Activity2113ItemUI[]
        {
            new Activity2113ItemUI(transform.Find("01/CommodityList/01")),
            new Activity2113ItemUI(transform.Find("01/CommodityList/02")),
            new Activity2113ItemUI(transform.Find("01/CommodityList/03")),
            new Activity2113ItemUI(transform.Find("01/CommodityList/04"))
        };
        _goodsList2 = new Activity2113ItemUI[]
        {
            new Activity2113ItemUI(transform.Find("02/CommodityList/01")),
            new Activity2113ItemUI(transform.Find("02/CommodityList/02")),
            new Activity2113ItemUI(transform.Find("02/CommodityList/03")),
            new Activity2113ItemUI(transform.Find("02/CommodityList/04"))
        };
        _goodsList3 = new Activity2113ItemUI[]
        {
            new Activity2113ItemUI(transform.Find("03/CommodityList/01")),
            new Activity2113ItemUI(transform.Find("03/CommodityList/02")),
            new Activity2113ItemUI(transform.Find("03/CommodityList/03")),
            new Activity2113ItemUI(transform.Find("03/CommodityList/04")),
            new Activity2113ItemUI(transform.Find("03/CommodityList/05"))
        };
        _buyBtn = transform.Find<Button>("ButtonBuy");
        _resetBtn = transform.Find<Button>("ButtonReset");
        _helpBtn = transform.Find<Button>("ButtonHelp");
        _priceText = transform.Find<Text>("ButtonBuy/Text");
        _leftTimeText = transform.Find<JDText>("TimeText");
        _tittleText = transform.Find<JDText>("Title");
    }

    public override void OnShow()
    {
        InitData();
        _OnShow();
    }

    /// <summary>
    /// Each slot's callback captures its own per-iteration slotItem, so a click reports the right
    /// slot to OnClickItem.
    /// </summary>
    private void _OnShow()
    {
        _tittleText.text = _actInfo._name;
        // Meant to hold a selected shelf 1 slot so its price can be shown. When called through
        // OnShow, the lists were just cleared, so every slot is refreshed unselected and the price
        // falls back to the placeholder.
        Activity2113ItemUI activity2113ItemUI = null;
        List<Act2113ItemInfo> goodListByType = _actInfo.GetGoodListByType(1);
        for (int i = 0; i < _goodsList1.Length; i++)
        {
            Activity2113ItemUI slotItem = _goodsList1[i];
            if (_selectList1.Contains(_goodsList1[i]))
            {
                activity2113ItemUI = slotItem;
                _goodsList1[i].Refresh(goodListByType[i], true, delegate (bool click)
                {
                    OnClickItem(activity2113ItemUI, click);
                });
            }
            else
            {
                _goodsList1[i].Refresh(goodListByType[i], false, delegate (bool click)
                {
                    OnClickItem(slotItem, click);
                });
            }
        }
        List<Act2113ItemInfo> goodListByType2 = _actInfo.GetGoodListByType(2);
        for (int j = 0; j < _goodsList2.Length; j++)
        {
            Activity2113ItemUI slotItem = _goodsList2[j];
            if (_selectList2.Contains(_goodsList2[j]))
            {
                _goodsList2[j].Refresh(goodListByType2[j], true, delegate (bool click)
                {
                    OnClickItem(slotItem, click);
                });
            }
            else
            {
                _goodsList2[j].Refresh(goodListByType2[j], false, delegate (bool click)
                {
                    OnClickItem(slotItem, click);
                });
            }
        }
        List<Act2113ItemInfo> goodListByType3 = _actInfo.GetGoodListByType(3);
        for (int k = 0; k < _goodsList3.Length; k++)
        {
            Activity2113ItemUI slotItem = _goodsList3[k];
            if (_selectList3.Contains(_goodsList3[k]))
            {
                _goodsList3[k].Refresh(goodListByType3[k], true, delegate (bool click)
                {
                    OnClickItem(slotItem, click);
                });
            }
            else
            {
                _goodsList3[k].Refresh(goodListByType3[k], false, delegate (bool click)
                {
                    OnClickItem(slotItem, click);
                });
            }
        }
        if (activity2113ItemUI == null)
        {
            _priceText.text = Lang.Get("未选择礼包");
        }
        else
        {
            _priceText.text = activity2113ItemUI.Data.Pay._price;
        }
    }

    void UpdateTime(long stamp)
    {
        // Before the start timestamp the start description is shown instead of a countdown.
        if (stamp - _actInfo._data.startts < 0)
        {
            _leftTimeText.text = GlobalUtils.GetActivityStartTimeDesc(_actInfo._data.startts);
            return;
        }
        long leftTime = _actInfo.LeftTime;
        if (leftTime >= 0)
        {
            // Seconds are split into days, hours, minutes and seconds, for example 90061 gives 1
            // day 1 hour 1 minute 1 second.
            TimeSpan timeSpan = new TimeSpan(0, 0, (int)leftTime);
            _leftTimeText.text = string.Format(Lang.Get("活动倒计时 {0}天{1}小时{2}分{3}秒"), timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        }
        else
        {
            _leftTimeText.text = Lang.Get("活动已经结束");
        }
    }

    public override void OnClose()
    {
        base.OnClose();
        // Picks are dropped on close, so reopening starts empty.
        ClearAllSelectList();
    }

    /// <summary>
    /// selected is the slot's state before the click, so true removes it. The price always follows
    /// the first shelf 1 pick, since that pick's Pay is what the buy sends.
    /// </summary>
    void OnClickItem(Activity2113ItemUI item, bool selected)
    {
        AudioManager.Instace.PlaySound(AudioType.UI, 9, 1f, 0f, 0f, 1f, true);
        if (selected)
        {
            RemoveItem(item);
        }
        else
        {
            AddItem(item);
        }
        if (_selectList1.Count <= 0)
        {
            _priceText.text = Lang.Get("未选择礼包");
        }
        else
        {
            _priceText.text = _selectList1[0].Data.Pay._price;
        }
    }

    /// <summary>
    /// Type must be 1, 2 or 3. Any other value leaves selectList null and makes the quota lookup fail.
    /// </summary>
    void AddItem(Activity2113ItemUI item)
    {
        int maxCount = _buyMaxCount[item.Data.Type - 1];
        List<Activity2113ItemUI> selectList = null;
        switch (item.Data.Type)
        {
            case 1:
                selectList = _selectList1;
                break;
            case 2:
                selectList = _selectList2;
                break;
            case 3:
                selectList = _selectList3;
                break;
        }
        // A full shelf shows a message and leaves the slot's flag unflipped, so the slot's SetTip
        // keeps it unselected.
        if (selectList.Count >= maxCount)
        {
            MessageManager.Show(Lang.Get("该货架最多选购{0}", maxCount));
        }
        else
        {
            selectList.Add(item);
            item.ResetSelectState();
        }
    }

    void RemoveItem(Activity2113ItemUI item)
    {
        List<Activity2113ItemUI> selectList = null;
        switch (item.Data.Type)
        {
            case 1:
                selectList = _selectList1;
                break;
            case 2:
                selectList = _selectList2;
                break;
            case 3:
                selectList = _selectList3;
                break;
        }
        // On removal the slot flag is flipped back, so the slot's following SetTip draws it
        // unselected.
        if (selectList.Count > 0)
        {
            selectList.Remove(item);
            item.ResetSelectState();
        }
    }

    /// <summary>
    /// SetTip(false) runs on each picked slot before the lists are emptied, which also resets each
    /// slot's _isSelected so slot and list stay in step.
    /// </summary>
    void ClearAllSelectList()
    {
        foreach (Activity2113ItemUI activity2113ItemUI in _selectList1)
        {
            activity2113ItemUI.SetTip(false);
        }
        foreach (Activity2113ItemUI activity2113ItemUI in _selectList2)
        {
            activity2113ItemUI.SetTip(false);
        }
        foreach (Activity2113ItemUI activity2113ItemUI in _selectList3)
        {
            activity2113ItemUI.SetTip(false);
        }
        _selectList1.Clear();
        _selectList2.Clear();
        _selectList3.Clear();
        _priceText.text = Lang.Get("未选择礼包");
    }

}
