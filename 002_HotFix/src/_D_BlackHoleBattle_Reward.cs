/*
 * Exchange shop for black hole battle score. InitRef clones one item view under each child of
 * _listRoot. OnShow requests the offer list and fills as many views as there are both offers and
 * anchors. ClickItem asks for confirmation, sends the purchase and then updates the local bag. The
 * score shown is the bag count of item 14010, which a purchase lowers by the item's cost.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// One offer from showTreasureForBlackholeScore: the item id and the score it costs.
/// </summary>
class P_BHB_RewardItem
{
    public int itemid;
    public int score;
}



public class _D_BlackHoleBattle_Reward : Dialog
{
    Text _txtTotalScore, _txtDesc;
    ObjectGroup _item0;
    List<Transform> _itemAnchors;
    List<ObjectGroup> _items;

    /// <summary>
    /// Offers from the server and their item configs, kept as parallel lists indexed the same way
    /// as _items.
    /// </summary>
    List<P_BHB_RewardItem> _rewardList = new List<P_BHB_RewardItem>();
    List<cfg_item> _rewardItemList = new List<cfg_item>();
    const int DEFAULT_COUNT = 1;

    public override bool NeedBlurBackground()
    {
        return true;
    }
    protected override void InitRef()
    {
        _txtTotalScore = cuh.Get<Text>("_txtTotalScore");
        _txtDesc = cuh.Get<Text>("_txtDesc");
        _item0 = cuh.Get<ObjectGroup>("_item0");
        _itemAnchors = new List<Transform>();
        Transform root = cuh.Get<Transform>("_listRoot");

        for (int i = 0; i < root.childCount; i++)
        {
            _itemAnchors.Add(root.GetChild(i));
        }
        _items = new List<ObjectGroup>();
        for (int i = 0; i < _itemAnchors.Count; i++)
        {
            _items.Add(UnityEngine.Object.Instantiate<ObjectGroup>(_item0));
            _items[i].transform.SetParent(_itemAnchors[i], false);
            // Copy of the loop counter, so each listener keeps its own slot index instead of the
            // shared loop variable.
            int index = i;
            _items[i].Get<Button>("Button").onClick.AddListener(() =>
            {
                ClickItem(index);
            });
            _items[i].Get<Button>("_imgItem").onClick.AddListener(() =>
            {
                // Slots beyond the loaded offers open no tip.
                if (_rewardList.Count > index)
                {
                    DialogManager.Show<_D_ItemTip>().OnShow(_rewardList[index].itemid, 1, _items[index].Get<Transform>("_imgItem").position, true);
                }
            });
        }
        _txtDesc.text = Lang.Get("星际宝库内可兑换极其稀有的红色图纸，兑换图纸所需争夺积分由黑洞争夺战时您的累计杀敌数和最高连杀数赢得");
    }

    void RefreshScore()
    {
        _txtTotalScore.text = string.Format(Lang.Get("黑洞争夺战积分：<Color=#ffcc00ff>{0}</Color>"), Uinfo.Instance.Bag.GetItemCount(14010));
    }

    void ClickItem(int index)
    {
        if (_rewardList.Count >= index)
        {
            _AlertYesNo yesno;
            int t, cost;
            t = _rewardList[index].itemid;
            cost = _rewardList[index].score;
            // Each purchase is for DEFAULT_COUNT items; the prompt, the reward message and the bag
            // update all use that value.
            yesno = Alert.YesNo(string.Format(Lang.Get("花费{0}积分兑换{1}x{2}"), _rewardList[index].score, _rewardItemList[index].name, DEFAULT_COUNT));
            yesno.SetYesButonText(Lang.Get("兑换"));
            yesno.SetYesCallback(() =>
            {
                yesno.Close();
                // The payload is the item id and its cost. On success the bag is adjusted locally
                // instead of being reloaded, and then the score text is redrawn.
                Rpc.SendWithTouchBlocking<P_None>("buyTreasureByScore", Json.ToJsonString(new object[] { t, cost }),
                (data => {
                    MessageManager.ShowRewards(t + "|" + DEFAULT_COUNT);
                    Uinfo.Instance.Bag.AddItem(14010, -cost);
                    Uinfo.Instance.Bag.AddItem(t, DEFAULT_COUNT);
                    RefreshScore();

                }));
            });
        }
    }

    public override bool IsFullScreen()
    {
        return false;
    }
    protected override void OnCreate()
    {

    }
    void ClearAll()
    {
        _rewardItemList.Clear();
        _txtTotalScore.text = "";


        // Hides every slot so leftovers from a longer earlier list don't show before the new reply
        // arrives.
        for (int i = 0; i < _items.Count; i++)
        {
            _items[i].gameObject.SetActive(false);
        }
    }

    public void OnShow()
    {
        ClearAll();


        RefreshScore();
        Rpc.Send<List<P_BHB_RewardItem>>("showTreasureForBlackholeScore", null,
            (data =>
            {
                _rewardList = data;

                // Shows min(slots, offers) entries; for example, 6 anchors and 4 offers fill slots
                // 0-3 and leave slots 4-5 hidden.
                for (int i = 0; i < Mathf.Min(_items.Count, _rewardList.Count); i++)
                {
                    _rewardItemList.Add(Cfg.Item.GetItemData(_rewardList[i].itemid));

                    _items[i].gameObject.SetActive(true);
                    // Centres the clone on its anchor.
                    _items[i].transform.localPosition = Vector3.zero;
                    _items[i].Get<Text>("_txtName").text = _rewardItemList[i].name;
                    _items[i].Get<Text>("_txtScore").text = _rewardList[i].score.ToString();
                    _items[i].Get<Text>("_txtCount").text = "x" + DEFAULT_COUNT;
                    _items[i].Get<Image>("_imgItem").sprite = Cfg.Item.GetItemIcon(_rewardList[i].itemid);
                    _items[i].Get<Image>("_imgQua").color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(_rewardList[i].itemid));
                }
            }));

    }
}
