/*
 * Lists loot exchange entries from StageInfo.LootList, rebuilding the list on show and on every
 * RebelLootUpdate event. Each entry picks its row type: special entries use
 * StageExchangeItem.RefreshSpecial, entries with a positive id2 use the ship row built from a
 * second model, and all others use the plain row with count and price.
 */
using System.Collections.Generic;
using UnityEngine;

public class _D_Top_LootShop : Dialog
{
    private GameObject tipGo;

    public List<ExchangeItemInfo> _dataList;

    private ListView _listExchangeReward;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _listExchangeReward = ListView.Create<StageExchangeItem>(
            transform.Find("Main/Content/Scroll View")
        );
        // Registering this second model lets AddItem<StageExchangeShipsItem> create its rows from
        // ListItemModel1.
        _listExchangeReward.AddItemModel<StageExchangeShipsItem>(
            transform.Find("Main/Content/Scroll View/Viewport/Content/ListItemModel1").gameObject
        );
        tipGo = transform.Find<GameObject>("Main/Content/Empty", isLanguageText: true);
    }

    protected override void OnCreate()
    {
        AddEvent(EventCenter.Instance.RebelLootUpdate, OnShow);
    }

    public void OnShow()
    {
        _dataList = Singleton<StageInfo>.Instance.LootList;
        // When the list is null, the existing rows and the empty-state node are left exactly as
        // they were.
        if (_dataList == null)
        {
            return;
        }
        tipGo.SetActive(value: false);
        _listExchangeReward.Clear();
        if (_dataList.Count == 0)
        {
            // An empty list shows only the empty-state node, with no rows.
            tipGo.SetActive(value: true);
            return;
        }
        for (int i = 0; i < _dataList.Count; i++)
        {
            ExchangeItemInfo exchangeItemInfo = _dataList[i];
            if (exchangeItemInfo.isSpecial)
            {
                _listExchangeReward.AddItem<StageExchangeItem>().RefreshSpecial(exchangeItemInfo.id);
            }
            else if (exchangeItemInfo.id2 > 0)
            {
                _listExchangeReward
                    .AddItem<StageExchangeShipsItem>()
                    .Refresh(exchangeItemInfo.state, exchangeItemInfo.id, exchangeItemInfo.id2);
            }
            else
            {
                _listExchangeReward
                    .AddItem<StageExchangeItem>()
                    .Refresh(
                        exchangeItemInfo.state,
                        exchangeItemInfo.id,
                        exchangeItemInfo.count,
                        exchangeItemInfo.price
                    );
            }
        }
    }
}
