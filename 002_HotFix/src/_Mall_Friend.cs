/*
 * Runs the friendship shop tab: a list of _FriendShopItem rows fetched from the server, under the
 * balance of item 70004, whose name also labels the header. OnShow clears the list, shows the
 * balance and requests getFriendShopInfo. The reply is cached in _sellItems and filtered by
 * RefreshSells. A confirmed purchase updates the cached buy counts locally and re-filters without
 * a new request. The static Instance points at the tab created last.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 友谊商店
/// </summary>
public class _Mall_Friend : TabViewBase
{
    private ListView _listView;
    public static _Mall_Friend Instance;

    // 服务器读取的数据
    private List<P_StopItem> _sellItems;
    private bool _showAlert = true;

    private Text _textMoney; //可用的金币
    private Button _helpBtn;
    private Button _btnDesc;

    public override void OnCreate()
    {
        Transform listRoot = transform.Find<Transform>("Scroll View", true);
        _listView = ListView.Create<_FriendShopItem>(listRoot);
        _textMoney = transform.Find<Text>("Inf/Text_count", true);

        _helpBtn = transform.Find<Button>("Inf/Button", true);
        transform.Find<Text>("Inf/Text", true).text = Cfg.Item.GetItemName(70004);
        _btnDesc = transform.Find<Button>("Inf/Text", true);
        // The help button and the header label open the same help tip, both anchored at the help
        // button's position.
        _helpBtn.onClick.AddListener(() => { AudioManager.Instace.PlaySound(AudioType.UI, 9, 1f, 0f, 0f, 1f, true);
            DialogManager.Show<_D_Tips_HelpDesc>()
                .OnShow(HelpType.FriendShip, _helpBtn.transform.position, Direction.RightDown, 328);
        });

        _btnDesc.onClick.AddListener(() => { AudioManager.Instace.PlaySound(AudioType.UI, 9, 1f, 0f, 0f, 1f, true);
            DialogManager.Show<_D_Tips_HelpDesc>()
                .OnShow(HelpType.FriendShip, _helpBtn.transform.position, Direction.RightDown, 328);
        });
        Instance = this;
    }

    public override void OnShow()
    {
        _textMoney.text = Singleton<BagInfo>.Instance.GetItemCount(70004).ToString();
        // Clearing before the request keeps old rows from showing while the reply is pending.
        _listView.Clear();
        //读取数据
        Rpc.Send<List<P_StopItem>>("getFriendShopInfo", null, (data) => {
            _sellItems = data;
            RefreshSells();
        }, null, true, false);
    }

    private void RefreshSells()
    {
        _listView.Clear();
        var data = Singleton<PlayerInfo>.Instance.Info;
        int lv = data.ulevel;
        for (int i = 0; i < _sellItems.Count; i++)
        {
            // Rows below the player's display_lv are skipped. The rest stay while max_count is
            // zero or buy_count is below max_count, so with max_count 3 and buy_count 3 the row is
            // dropped.
            if (lv < _sellItems[i].display_lv) continue;
            if (_sellItems[i].max_count == 0 || _sellItems[i].buy_count < _sellItems[i].max_count)
                _listView.AddItem<_FriendShopItem>().SetItem(_sellItems[i], CallBuyItem);
        }
    }

    public void CallBuyItem(P_StopItem buyItem) //点击购买显示确认窗口
    {
        // Once the dialog reports buyCount, every cached entry with the bought id gets buyCount
        // added before the list is rebuilt.
        DialogManager.Show<_D_BuyMallItem_Temp1>().OnShow(MallType.Item_Friend, buyItem, (buyCount) => {
            _textMoney.text = Singleton<BagInfo>.Instance.GetItemCount(70004).ToString();
            _sellItems.ForEach((sellItem) => {
                if (sellItem.id == buyItem.id)
                    sellItem.buy_count += buyCount;
            });
            RefreshSells();
        });
    }

    public void BuyItem(P_StopItem buyItem)
    {
        // Sends the item id with a count of one. The reply's gained and spent items are applied to
        // the player's items, the rewards are shown and the balance is redrawn.
        Rpc.Send<_result_buyItemByFragment>("buyFriendShopItem", Json.ToJsonString(new object[] { buyItem.id, 1 })
            , (data) => {
                Uinfo.Instance.AddItem(data.get_items, true);
                Uinfo.Instance.AddItem(data.cost_items, false);
                MessageManager.ShowRewards(data.get_items);
                _textMoney.text = Singleton<BagInfo>.Instance.GetItemCount(70004).ToString();
            });
    }
}

class _result_buyFriendShopItem
{
    public string get_items;
    public string cost_items;
}
