/*
 * Lets the player finish part or all of one building's soldier production queue at once. _useCount
 * picks how many leading busy or waiting queue entries are covered. Every change of _useCount
 * reruns, in this order, the count animation, the total-time sum, the soldier preview and the cost
 * split. The cost split consumes _totalTime, so it must come after the time sum. Bag speed-up
 * items cover as much time as they can, largest first, and any remainder is priced in item 10. The
 * confirm button then sends both to OneClickSoldierFinishNow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _D_SoilderSpeedUp : Dialog
{
    Button _btnAdd;
    Button _btnDesc;
    Text _txtCount;
    Text _txtTotalTime;
    Text _txtTotalSoilder;
    Button _btnOk;

    ListView _listView;
    int _buildingPos;

    SoldierProduceInfo _produceInfo;
    const int MinCount = 1;//最小数
    int _maxCount;//最大数
    /// <summary>
    /// Number of leading busy or waiting queue entries the speed-up covers. OnShow sets it to
    /// _maxCount, and the buttons keep it between 1 and _maxCount.
    /// </summary>
    int _useCount;//已使用道具个数

    /// <summary>
    /// Holds the summed time for display. CalcuSpeedUpItem then reduces it to whatever time the bag
    /// items cannot cover.
    /// </summary>
    int _totalTime;


    protected override void InitRef()
    {
        _btnAdd = transform.Find<Button>("Main/Main/Mid/btnAdd",true);
        _btnDesc = transform.Find<Button>("Main/Main/Mid/btnDes", true);
        _txtCount = transform.Find<Text>("Main/Main/Mid/txtLv", true);
        _txtTotalTime = transform.Find<Text>("Main/Main/ImageTotalTime/Text", true);
        _txtTotalSoilder = transform.Find<Text>("Main/Main/ImageSoilder/Text", true);
        _btnOk = transform.Find<Button>("Main/ButtonSpeedUp", true);
        var itemParent = transform.Find("Main/Main/Scroll View");
        _listView = ListView.Create<_ItemModel>(itemParent);
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    List<int> _speedUpItemIds;
    /// <summary>
    /// The item ids are sorted by item value, largest first, so the greedy split in
    /// CalcuSpeedUpItem spends the biggest speed-ups first.
    /// </summary>
    protected override void OnCreate()
    {
        _speedUpItemIds = new List<int>();
        var items = Cfg.Item.SoldierSpeedUpItemList;
        for (int i = 0; i < items.Count; i++)
        {
            _speedUpItemIds.Add(items[i]);
        }
        _speedUpItemIds.Sort((int a, int b) => { return Cfg.Item.GetItemValue(b) - Cfg.Item.GetItemValue(a); });

        _btnAdd.onClick.AddListener(() =>
        {
            if (_useCount >= _maxCount) return;
            _useCount++;
            DoTextAnmi();
            CalcuTotalTime();
            CalcuSoldier();
            CalcuSpeedUpItem();
        });
        _btnDesc.onClick.AddListener(() =>
        {
            if (_useCount <= 1) return;
            _useCount--;
            DoTextAnmi();
            CalcuTotalTime();
            CalcuSoldier();
            CalcuSpeedUpItem();
        });


        // When soldier production finishes at the building currently shown, the dialog reloads
        // from the queue so counts and costs match what remains.
        EventCenter.Instance.ProduceFinish.AddListener((type, item) =>
        {
            if (type == ProduceType.Soldier && item.building_pos == _buildingPos)
            {
                OnShow(_buildingPos);
            }
        });
    }

    /// <summary>
    /// Nothing is recalculated when the building has no soldier production info. The fields then
    /// keep their previous values.
    /// </summary>
    public void OnShow(int buildingPos)
    {
        _buildingPos = buildingPos;
        _produceInfo = Singleton<ProduceManager>.Instance.GetProduceTeam(_buildingPos) as SoldierProduceInfo;
        if (_produceInfo != null)
        {
            // The maximum is every busy plus waiting entry, and the dialog opens covering all of
            // them.
            _maxCount = _produceInfo.GetBusyTeamNum()+ _produceInfo.GetWaitTeamNum();
            _useCount = _maxCount;
            DoTextAnmi();
            CalcuTotalTime();
            CalcuSoldier();
            CalcuSpeedUpItem();
        }
    }

    /// <summary>
    /// Pulses the count text to 1.5× and back over one second. The sequence kills itself on
    /// completion.
    /// </summary>
    void DoTextAnmi()
    {
        _txtCount.text = _useCount.ToString();

        Sequence tweenSeq = DOTween.Sequence();
        tweenSeq.Join(_txtCount.transform.DOScale(1.5f, 0.5f)).Append(_txtCount.transform.DOScale(1f, 0.5f)).OnComplete(() =>
        {
            tweenSeq.Kill(false);
            tweenSeq = null;
        });

    }

    /// <summary>
    /// Walks the queue in order, adding left_time for busy or waiting entries until _useCount of
    /// them are counted. For example, with _useCount 2 and entries Busy 300, Wait 500, Wait 200,
    /// the total is 800.
    /// </summary>
    void CalcuTotalTime()
    {
        _totalTime = 0;
        int remainCount = 0;
        for (int i = 0; i < _produceInfo.Infos.Count; i++)
        {
            var item = _produceInfo.Infos[i];
            if (item.used == ProduceState.Busy || item.used == ProduceState.Wait)
            {
                _totalTime += item.left_time;
                remainCount++;
            }
            if (remainCount >= _useCount) 
                break;
        }
        _txtTotalTime.text = string.Format("{0} {1}", Lang.Get("预计加速时间"), GLobal.TimeFormat(_totalTime, true, true));
    }

    /// <summary>
    /// Current soldiers plus the count of the same first _useCount queue entries, shown against the
    /// capacity from BuffInfo.
    /// </summary>
    void CalcuSoldier()
    {
        int currCount = Singleton<SoldierInfo>.Instance.GetInfo(_buildingPos).soldier_count;
        int capCount = Singleton<BuffInfo>.Instance.GetRealRobotCap(_produceInfo);

        int totalCount = currCount;
        int remainCount = 0;
        for (int i = 0; i < _produceInfo.Infos.Count; i++)
        {
            var item = _produceInfo.Infos[i];
            if (item.used == ProduceState.Busy || item.used == ProduceState.Wait)
            {
                totalCount += item.count;
                remainCount++;
            }
            if (remainCount >= _useCount) 
                break;
        }
        _txtTotalSoilder.text = string.Format("{0} <Color=#FFCC00FF>{1}</Color>/{2}", Lang.Get("加速后兵力"), GLobal.NumFormat(totalCount), GLobal.NumFormat(capCount));
    }
    /// <summary>
    /// Greedily assigns owned items, largest value first, using at most floor(remaining time / item
    /// value) of each. For example, 7200s with 1 item worth 3600 and 20 worth 600 uses 1 and then
    /// 6, leaving 0.
    /// </summary>
    void CalcuSpeedUpItem()
    {
        _listView.Clear();
        string useItemPara = "";
        int gold = 0;
        for (int i = 0; i < _speedUpItemIds.Count; i++)
        {
            var item=Singleton<BagInfo>.Instance.GetItem(_speedUpItemIds[i]);
            int itemCount = item == null ? 0 : item.count;
            if (itemCount > 0)
            {
                int eveTime = Cfg.Item.GetItemValue(_speedUpItemIds[i]);
                int maxCount = _totalTime / eveTime;
                int useCount = Mathf.Min(itemCount, maxCount);

                if (useCount > 0)
                {
                    _listView.AddItem<_ItemModel>().OnRefresh(_speedUpItemIds[i], useCount);
                    _totalTime -= eveTime * useCount;

                    useItemPara += _speedUpItemIds[i].ToString() + "|" + useCount.ToString() + ",";

                    if (_totalTime <= 0)
                    {
                        break;
                    }
                }
            }

        }
        // Time the items cannot cover is priced by GetGoldConsumeBuyTime and shown as an extra row
        // for item 10.
        if (_totalTime > 0)
        {
            gold = DataItem.GetGoldConsumeBuyTime(_totalTime, ProduceType.Soldier, true);
            _listView.AddItem<_ItemModel>().OnRefresh(10, gold);
        }
        // Drops the trailing comma, so "A|1,B|6," becomes "A|1,B|6".
        if (!string.IsNullOrEmpty(useItemPara))
        {
            useItemPara = useItemPara.Substring(0, useItemPara.Length - 1);
        }

        // SetListener replaces the previous handler each time, so confirming uses the gold and
        // item string from the latest calculation.
        _btnOk.onClick.SetListener(() =>
        {
            if (gold > 0)
            {
                // When the prompt flag is set, the player must confirm in a dialog, and the choice
                // is saved as the new flag. Without the prompt the finish request goes straight
                // out. Either way it is sent only if IsCountEnough(10, gold) passes.
                if (Singleton<PromptInfo>.Instance.GetValue((int)OpcodeOld.P_SpeedUp))
                {
                    var d = _AlertWithPrompt.YesNo(string.Format(Lang.Get("是否花费{0}{1}进行加速?"), gold, Cfg.Item.GetItemName(10)),
                        gold, Singleton<PromptInfo>.Instance.GetValue((int)OpcodeOld.P_SpeedUp));
                    d.SetYesCallbackWithPrompt(() =>
                    {
                        d.Close();
                        Singleton<PromptInfo>.Instance.SetPrompt((int)OpcodeOld.P_SpeedUp, d.setPrompt);
                        if (ItemHelper.IsCountEnough(10, gold))
                        {
                            _produceInfo.OneClickSoldierFinishNow(_buildingPos, useItemPara, gold, _useCount, () =>
                            {
                                var robot = DialogManager.GetInstanceOfDialog<_D_RobotFactory>();
                                if (robot != null)
                                {
                                    robot.OnShow(_buildingPos, false);
                                }
                                Close();
                            });
                        }
                    });
                }
                else
                {
                    if (ItemHelper.IsCountEnough(10, gold))
                    {
                        _produceInfo.OneClickSoldierFinishNow(_buildingPos, useItemPara, gold, _useCount, () =>
                        {
                            var robot = DialogManager.GetInstanceOfDialog<_D_RobotFactory>();
                            if (robot != null)
                            {
                                robot.OnShow(_buildingPos, false);
                            }
                            Close();
                        });

                    }
                }
            }
            else
            {
                // With no gold needed, the request is sent directly. On success, an open robot
                // factory dialog is refreshed before this dialog closes.
                _produceInfo.OneClickSoldierFinishNow(_buildingPos, useItemPara, gold, _useCount, () =>
                {
                    var robot = DialogManager.GetInstanceOfDialog<_D_RobotFactory>();
                    if (robot != null)
                    {
                        robot.OnShow(_buildingPos, false);
                    }
                    Close();
                });
            }
        });
    }

}

/// <summary>
/// List row for the cost panel: the item's icon and an "x" prefixed count.
/// </summary>
public class _ItemModel : ListItem
{
    Image _imgIcon;
    Text _txtNum;
    public override void OnCreate()
    {
        _imgIcon = transform.Find<Image>("Image", true);
        _txtNum = transform.Find<Text>("Text/Text", true);
    }

    public void OnRefresh(int itemId,int count)
    {
        _imgIcon.sprite = Cfg.Item.GetItemIcon(itemId);
        _txtNum.text = "x" + count.ToString();
    }


}
