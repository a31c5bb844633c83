/*
 * Lists shop entries for shop 20002 that unlock at or below the player's current rebel step,
 * priced in item 50005, with one pooled row per visible entry. Rows are cloned from a hidden
 * template the first time they are needed, then hidden and refilled on each OnShow. A row's buy
 * button opens _D_RebelShop_Buy for that entry. The dialog's BuyItem sends the purchase RPC,
 * applies the server's "id|amount" cost reply to local gold or bag data, and then rebuilds the
 * list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class _D_RebelBattle_Shop2 : Dialog
{
    private class _RebelShop2Item
    {
        private Text _name;
        private Image _icon;
        private Text _desc;
        private Button _btnBuy;
        private Text _costToken;
        private ObjectGroup UI;
        private cfg_act_20001_shop _item;
        /// <summary>
        /// Receives (shop entry id, cost type, count, item id); the dialog passes its own BuyItem
        /// here.
        /// </summary>
        private Action<int,int, int, int> _callback;
        public GameObject gameObject{
            get{
                if (UI!=null)
                {
                    return UI.gameObject;
                }
                return null;
            }
        }
        public _RebelShop2Item(ObjectGroup ui, Action<int,int,int, int> callback)
        {
            UI = ui;
            _name = UI.Get<Text>("_name");
            _desc = UI.Get<Text>("_desc");
            _costToken = UI.Get<Text>("_costToken");
            _btnBuy = UI.Get<Button>("_btnBuy");
            _icon = UI.Get<Image>("_icon");
            _callback = callback;
            _btnBuy.onClick.AddListener(() => {
                // _item is read when the button is clicked, so the dialog always gets the entry
                // from the latest SetItem.
                DialogManager.Show<_D_RebelShop_Buy>().Show(50005, _item);
            });
        }


        private void BuyItem(int type)
        {
            string cost = "";
            // The price in the prompt comes from the displayed _costToken text, so SetItem must
            // have run first.
            cost = string.Format(Lang.Get("花费{0}购买{1}", string.Format("{0}x{1}", Cfg.Item.GetItemName(50005), _costToken.text), Cfg.Item.GetItemName(_item.itemid)));
            _AlertYesNo yesAlert = Alert.YesNo(cost);
            yesAlert.SetYesCallback(() =>
            {
                yesAlert.Close();
                // A confirmed purchase always asks for exactly one unit of the entry.
                _callback(_item.id,type, 1, _item.itemid);
            });

        }


        public  void SetItem(cfg_act_20001_shop item)
        {
            // The row is reactivated here because OnShow hides every pooled row before refilling
            // the list.
            gameObject.SetActive(true);
            _item = item;
            // A count above one adds a suffix, e.g. count 5 shows "<name>x5"; a count of 1 or less
            // shows only the name.
            if (_item.count>1)
            {
                _name.text = Cfg.Item.GetItemName(_item.itemid)+"x"+item.count;
            }
            else
            {
                _name.text = Cfg.Item.GetItemName(_item.itemid);
            }
            
            _desc.text = Cfg.Item.GetItemDesc(_item.itemid);
            _icon.sprite = Cfg.Item.GetItemIcon(_item.itemid);
            _costToken.text = _item.need_point.ToString();
        }
    }

    private Text _itemName;
    private Image _itemIcon;
    private Transform _listRoot;
    private List<_RebelShop2Item> _list;
    private ObjectGroup _item0;
    private Button _closeBtn;

    protected override void InitRef()
    {
        _itemName = cuh.Get<Text>("_itemName");
        _itemIcon = cuh.Get<Image>("_itemIcon");
        _listRoot = cuh.Get<Transform>("Content");
        _item0 = cuh.Get<ObjectGroup>("ListModel");
        _closeBtn = transform.Find<Button>("CloseButton");
        // The template stays hidden; only its clones are shown as rows.
        _item0.gameObject.SetActive(false);
        _itemIcon.sprite = Cfg.Item.GetItemIcon(50005);
        _list = new List<_RebelShop2Item>();


    }
    public override bool IsFullScreen()
    {
        return false;
    }
    protected override void OnCreate()
    {

        _closeBtn.onClick.AddListener(Close);
    }
    /// <summary>
    /// Clones the template, keeps the local layout when parenting it under the list root
    /// (worldPositionStays false), and returns the newly added last row.
    /// </summary>
    private _RebelShop2Item AddItem()
    {
        _list.Add(new _RebelShop2Item(UnityEngine.Object.Instantiate(_item0), BuyItem));
        _list[_list.Count-1].gameObject.transform.SetParent(_listRoot,false);
        return _list[_list.Count - 1];
         
    }

    public void OnShow()
    {
        _itemName.text = string.Format("{0} x{1}", Cfg.Item.GetItemName(50005), Uinfo.Instance.Bag.GetItemCount(50005));
        // Hiding every row first means rows beyond this pass's entry count stay hidden.
        foreach (var item in _list)
        {
            item.gameObject.SetActive(false);
        }
        int index = 0;
        foreach (var item in Cfg.Act20001Shop.GetShopItems(20002 ))
        {
            JDDebug.Dump(item);
            // Entries whose step is above the current rebel step are skipped and take no row.
            if (item.step <= ActInfo_2071.Instance.RebelData.step)
            {
                // When index reaches the pool size the pool is exhausted and grows; e.g. with 3
                // pooled rows and 5 eligible entries, rows 0–2 are reused and two new ones are
                // created.
                if (index == _list.Count)
                {
                    
                    AddItem().SetItem(item);
                }
                else
                {
                    _list[index].SetItem(item);
                }
                index++;
            }
        }
    }
    public void BuyItem(int id,int type, int count,int itemid)
    {
        // The payload is a JSON array [id, type, count]; the callback receives the server's cost
        // string.
        Rpc.Send<string>("buyItemsInRiotShop", Json.ToJsonString(new object[] { id,type, count }), (_cost) =>
        {
            // For item id 301 the soldier data is refreshed instead of adding the item to the bag.
            if (itemid == 301)
            {
                Uinfo.Instance.Soldier.Refresh();
            }
            else
            {
                Uinfo.Instance.Bag.AddItem(itemid, count);

            }
            // The reply is read as "costItemId|amount"; e.g. "50005|20" removes 20 of item 50005
            // from the bag, or, when type is 1, deducts 20 gold.
            string[] costs = _cost.Split('|');
            if (type==1)
            {
                Uinfo.Instance.Player.AddGold(-int.Parse(costs[1]));
            }
            else
            {
                Uinfo.Instance.Bag.AddItem(int.Parse(costs[0]), -int.Parse(costs[1]));

            }
            // Rerunning OnShow refreshes the currency count in the header and the row list after
            // the purchase.
            OnShow();
        },null,true
            );
    }
}
