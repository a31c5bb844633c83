/*
 * Runs a non-full-screen shop dialog for the items returned by
 * Cfg.Act20001Shop.GetShopItems(20001). Refresh shows the held count of item 50004 and reuses one
 * row per shop item, cloning the hidden ListModel template when more rows are needed. It also
 * builds a bonus summary from the items held. A row's buy button asks for confirmation and calls
 * BuyItem, which sends the purchase over Rpc, adjusts the local bag or gold from the reply and
 * calls Refresh again. _RebelShop1Item drives one row's labels and buttons; _RebelItemFunctionDesc
 * pairs a bonus format with its per-item percent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_RebelBattle_Shop1 : Dialog
{
    Text _itemName;
    Text _itemDesc;
    Image _itemIcon;

    Transform _listRoot;


    Button _closeBtn;
    List<_RebelShop1Item> _list;
    ObjectGroup _item0;



    /// <summary>
    /// Maps an item id to the summary text shown for each held unit of it.
    /// </summary>
    Dictionary<int, _RebelItemFunctionDesc> _itemFunctions;

    protected override void InitRef()
    {
        _itemName = cuh.Get<Text>("_itemName");
        _itemDesc = cuh.Get<Text>("_itemDesc");
        _itemIcon = cuh.Get<Image>("_itemIcon");
        _listRoot = cuh.Get<Transform>("Content");

        _item0 = cuh.Get<ObjectGroup>("ListModel");

        _closeBtn = transform.Find<Button>("CloseButton");
        // The template stays hidden; only clones made in AddItem are shown.
        _item0.gameObject.SetActive(false);

        _itemIcon.sprite = Cfg.Item.GetItemIcon(50004);

        _list = new List<_RebelShop1Item>();
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _itemFunctions = new Dictionary<int, _RebelItemFunctionDesc>();
        // Each held unit of item 50006 or 50007 adds 2 to the shown percent.
        _itemFunctions.Add(50006, new _RebelItemFunctionDesc(Lang.Get("战舰在击杀和抵御叛军时，防御增加<color=#33ff00>{0}%</color>"), 2));
        _itemFunctions.Add(50007, new _RebelItemFunctionDesc(Lang.Get("战舰在击杀和抵御叛军时，攻击增加<color=#33ff00>{0}%</color>"), 2));

        _closeBtn.onClick.AddListener(Close);
    }

    _RebelShop1Item AddItem()
    {
        // Rows get BuyItem and ShowItem as callbacks; SetParent with false keeps the clone's local
        // layout under the list root.
        _list.Add(new _RebelShop1Item(Object.Instantiate(_item0), BuyItem, ShowItem));

        _list[_list.Count - 1].gameObject.transform.SetParent(_listRoot, false);
        return _list[_list.Count - 1];
    }

    public void OnShow()
    {
        Refresh();
        _listRoot.localPosition = Vector3.zero;
    }

    public void Refresh()
    {
        _itemName.text = string.Format("{0} x{1}", Cfg.Item.GetItemName(50004), Uinfo.Instance.Bag.GetItemCount(50004));

        _itemDesc.text = "";
        // Every row is hidden first and SetItem shows each row it fills, so rows left over from a
        // longer earlier list stay hidden.
        for (int i = 0; i < _list.Count; i++)
        {
            _list[i].gameObject.SetActive(false);
        }

        int i2 = 0;
        foreach (var v in Cfg.Act20001Shop.GetShopItems(20001))
        {
            JDDebug.Dump(v, "");
            // Rows are reused by position, and a new one is cloned only when i2 reaches the
            // current row count.
            if (i2 == _list.Count)
            {
                AddItem().SetItem(v);
            }
            else
            {
                _list[i2].SetItem(v);
            }

            _RebelItemFunctionDesc desc;
            if (_itemFunctions.TryGetValue(v.itemid, out desc))
            {
                long count = Uinfo.Instance.Bag.GetItemCount(v.itemid);
                // The percent is num times the count held: 3 units at 2 each shows 6.
                _itemDesc.text += string.Format(desc.desc, desc.num * count) + "\n";
            }

            i2++;
        }

        // The last line adds 3 per held item 50008 and 5 per held item 50009: holding 2 and 1
        // gives 11.
        _itemDesc.text += string.Format(Lang.Get("减少下一波叛军<color=#33ff00>{0}%</color>的兵力"), Uinfo.Instance.Bag.GetItemCount(50008) * 3 + Uinfo.Instance.Bag.GetItemCount(50009) * 5) + "\n";
    }

    /// <summary>
    /// Sends id, type and count as a JSON array. The reply is split on '|': field 1 is the amount
    /// spent. For type 1 that amount comes off gold; otherwise field 0 names the item to deduct it
    /// from. A reply with fewer than two fields throws an IndexOutOfRangeException at the index.
    /// </summary>
    public void BuyItem(int id, int type, int count, int itemid)
    {
        Rpc.Send<string>("buyItemsInRiotShop", Json.ToJsonString(new object[]
        {
            id,
            type,
            count
        }), _cost =>
        {
            // Item 301 is not put in the bag; the soldier data is refreshed instead.
            if (itemid == 301)
            {
                Uinfo.Instance.Soldier.Refresh(null);
            }
            else
            {
                Uinfo.Instance.Bag.AddItem(itemid, count, false);
            }

            string[] costParseResults = _cost.Split('|');
            if (type == 1)
            {
                Uinfo.Instance.Player.AddGold(-int.Parse(costParseResults[1]));
            }
            else
            {
                Uinfo.Instance.Bag.AddItem(int.Parse(costParseResults[0]), -int.Parse(costParseResults[1]), false);
            }

            // Rebuilds the rows so counts, limits and prices reflect the purchase.
            Refresh();
        });
    }

    public void ShowItem(int id)
    {
    }
}

/// <summary>
/// Binds one cloned row: _btnBuy buys with type 0, _btnBuy_Gold with type 1, and the panel button
/// passes the item id to the show callback.
/// </summary>
class _RebelShop1Item
{
    Text _name;
    Image _icon;

    Text _desc;

    Button _btnBuy;
    Button _btnBuy_Gold;
    Button _btnCantBuy;

    Text _costToken;
    Text _costGold;

    ObjectGroup UI;

    cfg_act_20001_shop _item;

    /// <summary>
    /// Null when no UI group was given.
    /// </summary>
    public GameObject gameObject
    {
        get
        {
            if (UI != null) return UI.gameObject;
            return null;
        }
    }

    System.Action<int> _callbackShow;
    System.Action<int, int, int, int> _callback;

    public _RebelShop1Item(ObjectGroup ui, System.Action<int, int, int, int> callback, System.Action<int> callbackShow)
    {
        UI = ui;
        _name = UI.Get<Text>("_name");
        _desc = UI.Get<Text>("_desc");

        _costGold = UI.Get<Text>("_costGold");
        _costToken = UI.Get<Text>("_costToken");
        _btnBuy = UI.Get<Button>("_btnBuy");
        _btnBuy_Gold = UI.Get<Button>("_btnBuy_Gold");

        _btnCantBuy = UI.Get<Button>("_btnCantBuy");

        _icon = UI.Get<Image>("_icon");
        _callback = callback;
        _callbackShow = callbackShow;
        UI.Get<Button>("_btnPanel").onClick.AddListener(() => { _callbackShow.Invoke(_item.itemid); });
        _btnBuy.onClick.AddListener(() => { BuyItem(0); });
        _btnBuy_Gold.onClick.AddListener(() => { BuyItem(1); });
    }

    /// <summary>
    /// Builds the confirmation text from the price already shown on the row; on yes the alert is
    /// closed and one unit is bought through the callback.
    /// </summary>
    void BuyItem(int type)
    {
        string desc = "";
        if (type == 0)
        {
            desc = string.Format(Lang.Get("花费{0}购买{1}", string.Format(Lang.Get("{0}x{1}"), Cfg.Item.GetItemName(50004), _costToken.text), Cfg.Item.GetItemName(_item.itemid)));
        }
        else
        {
            desc = string.Format(Lang.Get("花费{0}购买{1}", string.Format(Lang.Get("{0}x{1}"), Cfg.Item.GetItemName(10), _costGold.text), Cfg.Item.GetItemName(_item.itemid)));
        }
        var dial = Alert.YesNo(desc);
        dial.SetYesCallback(() =>
        {
            dial.Close();
            _callback.Invoke(_item.id, type, 1, _item.itemid);
        });
    }

    /// <summary>
    /// Item 301 counts all soldiers and offers only _btnBuy. Other items show owned/limit in the
    /// name and swap both buy buttons for _btnCantBuy once the count reaches count_limit.
    /// </summary>
    public void SetItem(cfg_act_20001_shop item)
    {
        gameObject.SetActive(true);
        _item = item;
        long count = Uinfo.Instance.Bag.GetItemCount(_item.itemid);
        if (_item.itemid == 301)
        {
            count = Singleton<SoldierInfo>.Instance.GetAllSoldierNum();
            _name.text = Cfg.Item.GetItemName(_item.itemid) + "x" + item.count.ToString();
            _btnBuy.gameObject.SetActive(true);
            _btnBuy_Gold.gameObject.SetActive(false);
            _btnCantBuy.gameObject.SetActive(false);
        }
        else
        {
            _btnBuy_Gold.gameObject.SetActive(true);
            if (_item.count > 1)
            {
                _name.text = Cfg.Item.GetItemName(_item.itemid) + "x" + item.count.ToString() + string.Format("({0}/{1})", count, _item.count_limit);
            }
            else
            {
                _name.text = Cfg.Item.GetItemName(_item.itemid) + string.Format("({0}/{1})", count, _item.count_limit);
            }
            if (count >= _item.count_limit)
            {
                _btnBuy.gameObject.SetActive(false);
                _btnBuy_Gold.gameObject.SetActive(false);
                _btnCantBuy.gameObject.SetActive(true);
            }
            else
            {
                _btnBuy.gameObject.SetActive(true);
                _btnBuy_Gold.gameObject.SetActive(true);
                _btnCantBuy.gameObject.SetActive(false);
            }
        }

        _desc.text = Cfg.Item.GetItemDesc(_item.itemid);
        _icon.sprite = Cfg.Item.GetItemIcon(_item.itemid);
        // The gold price grows with the count held: base_gold × (2 × count + 4) / 2 with integer
        // division. So base_gold 100 costs 200 at count 0 and 400 at count 2.
        _costGold.text = (_item.base_gold * (count * 2 + 3 + 1) / 2).ToString();
        _costToken.text = _item.need_token.ToString();
    }
};

/// <summary>
/// Holds a format string with one {0} slot and the percent each held unit adds.
/// </summary>
class _RebelItemFunctionDesc
{
    public string desc;
    public int num;
    public _RebelItemFunctionDesc(string _desc, int _num)
    {
        desc = _desc;
        num = _num;
    }
}
