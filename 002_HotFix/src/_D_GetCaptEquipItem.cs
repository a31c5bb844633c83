/*
 * Two non-fullscreen dialogs list ways to obtain an item the player lacks, showing owned versus
 * needed counts and one button row per acquisition path. _D_GetCaptEquipItem reads paths from
 * Cfg.ItemGet and turns each into an IGetItem strategy: bag use, gift purchase, reform, or legend
 * pirate. That strategy supplies the icon, the title and a guide string that
 * MissionUtils.DoCustomFlow runs on click. _D_GetEquipItem reads Cfg.ItemPath instead and has two
 * modes chosen by which OnShow overload is called, each refreshed again when player items or
 * resources change. Both dialogs rebuild their lists from scratch on each refresh.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.Events;

/// <summary>
/// 捕获装备、塑能模块等不足时，前往获取的对话框面板
/// </summary>
public class _D_GetCaptEquipItem : Dialog
{
    /// <summary>
    /// Widgets are resolved once in InitRef, and OnCreate relies on _closeBtn already being set.
    /// </summary>
    private Image _icon;
    private Text _name;
    private Text _needNum;
    private Text _title;
    private Action _callback;
    private Button _closeBtn;
    /// <summary>
    /// The item being shown and the count it is compared against, stored by OnShow so that
    /// event-driven refreshes can reuse them.
    /// </summary>
    private int _itemId, _needCount;
    ListView _list;

    protected override void OnCreate()
    {
        // Re-runs Refresh whenever player items change, but only while the dialog is visible, so
        // owned counts and bag-use rows stay current.
        EventCenter.Instance.UpdatePlayerItem.AddListener(() =>
        {
            if (IsShowing)
            {
                Refresh();
            }
        });
        _closeBtn.onClick.AddListener(Close);
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _icon = transform.Find<Image>("Main/Inf/Img_icon");
        _name = transform.FindText("Main/Inf/Text_name");
        _needNum = transform.FindText("Main/Inf/Text_num");
        _title = transform.FindText("Main/Text");
        _closeBtn = transform.Find<Button>("CloseButton");
        _list = ListView.Create<GetCaptEquipItem>(transform.Find("Main/List_01/ScrollView"));
    }

    /// <summary>
    /// Entry point: the caller must pass the item and required count before anything is drawn.
    /// </summary>
    public void OnShow(int itemId, int needCount)
    {
        _itemId = itemId;
        _needCount = needCount;
        Refresh();
    }

    void Refresh()
    {
        // Items with no Cfg.ItemGet entry cannot be listed, so an alert is shown and the dialog
        // closes when it is acknowledged.
        if (!Cfg.ItemGet.ContainsKey(_itemId))
        {
            Alert.Ok(Lang.Get("暂时无法获取")).SetCallback(Close);
            return;
        }
        _title.text = string.Format(Lang.Get("获取 {0}"), Cfg.Item.GetItemName(_itemId));
        _name.text = Cfg.Item.GetItemName(_itemId);
        _icon.sprite = Cfg.Item.GetItemIcon(_itemId);
        var hasValue = Singleton<BagInfo>.Instance.GetItemCount(_itemId);
        // Example: owning 3 of 5 needed gives red "3/5"; owning 5 or more gives green.
        var color = hasValue >= _needCount ? "#00ff00ff" : "#ff0000ff";
        _needNum.text = string.Format(Lang.Get("拥有数量：<color={2}>{0}</color>/{1}"), GLobal.NumFormatRes(hasValue), GLobal.NumFormatRes(_needCount), color);
        // The list is cleared before rows are re-added, so repeated refreshes do not stack
        // duplicate rows.
        _list.Clear();
        var pathList = Cfg.ItemGet.GetPathList(_itemId);//获取途径
        for (int i = 0; i < pathList.Count; ++i)
        {
            _list.AddItem<GetCaptEquipItem>().Refresh(pathList[i], _itemId);
        }
    }
}

/// <summary>
/// One row per acquisition path: it delegates content to the IGetItem built for that path type and
/// keeps its guide string for the click handler.
/// </summary>
class GetCaptEquipItem : ListItem
{
    private Image _icon;
    private Text _name;
    private Button _get;
    private Text _btnText;
    private string _guide;
    public override void OnCreate()
    {
        _icon = transform.Find<Image>("Image/Img_icon");
        _name = transform.Find<Text>("Text_name");
        _get = transform.Find<Button>("Btn_get");
        _btnText = transform.Find<Text>("Btn_get/Text_get");

        _get.onClick.AddListener(() =>
        {
            // An empty guide means the path has nothing to act on, so a click does nothing,
            // matching the disabled button state set in Refresh.
            if (string.IsNullOrEmpty(_guide))
            {
                return;
            }
            MissionUtils.DoCustomFlow(_guide);
        });
    }

    public void Refresh(PathType type, int id)
    {
        // The config's string ids for this path type and item are handed unchanged to the
        // strategy, which parses them itself.
        List<string> spIds = Cfg.ItemGet.GetPathIds(type, id);
        IGetItem get = CreateGet(type, spIds);
        _guide = get.GetClickGuide();
        _icon.sprite = get.GetIcon();
        _name.text = get.GetPathName();
        // The button is usable only when a guide exists, and its label is dimmed to half alpha
        // otherwise.
        _get.interactable = !string.IsNullOrEmpty(_guide);
        if (string.IsNullOrEmpty(_guide))
        {
            _btnText.color = new Color(1, 1, 1, 0.5f);
        }
        else
        {
            _btnText.color = Color.white;
        }
        // Labels depend on both type and guide: bag use shows "not enough" when no listed item is
        // owned, gifts show "not on sale" when none is found. Reform and legend pirate always get
        // "go", and other types leave the label unchanged.
        switch (type)
        {
            case PathType.BagUse:
                if (string.IsNullOrEmpty(_guide))
                {
                    _btnText.text = Lang.Get("数量不足");
                }
                else
                {
                    _btnText.text = Lang.Get("使用");
                }
                break;
            case PathType.GiftPackage:
                if (string.IsNullOrEmpty(_guide))
                {
                    _btnText.text = Lang.Get("暂未出售");
                }
                else
                {
                    _btnText.text = Lang.Get("前往");
                }
                break;
            case PathType.Reform:
            case PathType.LegendPirate:
                _btnText.text = Lang.Get("前往");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Maps each supported PathType to its strategy, and any other value throws, so a new path type
    /// in config needs a case here.
    /// </summary>
    public IGetItem CreateGet(PathType t, List<string> spIds)
    {
        switch (t)
        {
            case PathType.LegendPirate:
            {
                return new ItemGetByLegendPirate(spIds);
            }
            case PathType.BagUse:
            {
                return new ItemGetByBag(spIds);
            }
            case PathType.GiftPackage:
            {
                return new ItemGetByGift(spIds);
            }
            case PathType.Reform:
            {
                return new ItemGetByReform(spIds);
            }
        }
        throw new Exception("find no path type =" + t);
    }
}


/// <summary>
/// Bag-use path: the strategy offers the first listed item the player currently holds, in list
/// order.
/// </summary>
public class ItemGetByBag : IGetItem
{
    List<string> _itemIds;
    public ItemGetByBag(List<string> spIds)
    {
        _itemIds = spIds;
    }
    public string GetClickGuide()
    {
        var bagUseId = GetBagUseId();
        if (bagUseId != -1)
        {
            // Example: ids ["501","502"] with none of 501 and two of 502 owned gives "22|16|502".
            // The fixed numbers are passed through as-is.
            return 22 + "|" + 16 + "|" + bagUseId;
        }
        return string.Empty;
    }

    int GetBagUseId()
    {
        for (int i = 0; i < _itemIds.Count; i++)
        {
            // int.Parse throws if a configured id is not an integer.
            int id = int.Parse(_itemIds[i]);
            if (Singleton<BagInfo>.Instance.GetItemCount(id) > 0)
            {
                return id;
            }
        }
        // -1 signals that no listed item is held, which GetClickGuide turns into an empty guide.
        return -1;
    }
    public Sprite GetIcon()
    {
        if (_itemIds.Count == 0)
        {
            throw new Exception("PathType.BagUse at least have one id");
        }
        // The icon is always the first listed item, whether or not the player owns it.
        return Cfg.Item.GetItemIcon(int.Parse(_itemIds[0]));
    }

    public string GetPathName()
    {
        var bagUseId = GetBagUseId();
        if (bagUseId != -1)
        {
            return string.Format(Lang.Get("使用{0}"), Cfg.Item.GetItemName(bagUseId));
        }
        // With no owned item the name falls back to the first id, and an empty list would throw
        // here when indexing.
        return string.Format(Lang.Get("使用{0}"), Cfg.Item.GetItemName(int.Parse(_itemIds[0])));
    }


}

/// <summary>
/// Gift path: the guide targets the first listed gift that GiftManager reports with an index above
/// zero.
/// </summary>
public class ItemGetByGift : IGetItem
{
    List<string> _giftIds;
    public ItemGetByGift(List<string> spIds)
    {
        _giftIds = spIds;
    }
    public string GetClickGuide()
    {
        var giftId = GetGiftId();
        if (giftId != -1)
        {
            return 22 + "|" + 7 + "|" + giftId;
        }
        return string.Empty;
    }

    int GetGiftId()
    {
        for (int i = 0; i < _giftIds.Count; i++)
        {
            int giftId = int.Parse(_giftIds[i]);
            // Only an index strictly above zero counts, so a gift reported at index 0 is treated
            // like one that is not available.
            if (Singleton<GiftManager>.Instance.GetGiftIndexById(giftId) > 0)
            {
                return giftId;
            }
        }
        return -1;
    }
    public Sprite GetIcon()
    {
        // Gift rows always use the icon of item id 10, independent of which gift matched.
        return Cfg.Item.GetItemIcon(10);
    }

    public string GetPathName()
    {
        var id = GetGiftId();
        if (id != -1)
        {
            return string.Format(Lang.Get("购买{0}礼包"), Cfg.Gift.GetName(id));
        }
        // When no gift is available, the row still names the first configured gift.
        return string.Format(Lang.Get("购买{0}礼包"), Cfg.Gift.GetName(int.Parse(_giftIds[0])));
    }
}


/// <summary>
/// Reform path: only the first id is used, and its guide is never empty, so the button is always
/// enabled.
/// </summary>
public class ItemGetByReform : IGetItem
{
    readonly int _itemId;
    public ItemGetByReform(List<string> spIds)
    {
        _itemId = int.Parse(spIds[0]);
    }
    public string GetClickGuide()
    {
        return 22 + "|" + 17 + "|" + _itemId;
    }


    public Sprite GetIcon()
    {
        return Cfg.Item.GetItemIcon(_itemId);
    }

    public string GetPathName()
    {
        return Lang.Get("通过合成分解获取");
    }
}

/// <summary>
/// Legend-pirate path: the first entry holds type and level joined by '&amp;', for example
/// "3&amp;5" gives type 3 and level 5.
/// </summary>
public class ItemGetByLegendPirate : IGetItem
{
    private int _landtype;
    private int _landLv;
    public ItemGetByLegendPirate(List<string> typeAndLv)
    {
        // Splitting twice parses the same string again; a missing '&' part makes the [1] index
        // throw.
        _landtype = int.Parse(typeAndLv[0].Split(new[] { '&' })[0]);
        _landLv = int.Parse(typeAndLv[0].Split(new[] { '&' })[1]);
    }
    public string GetClickGuide()
    {
        // The guide is a fixed string, unrelated to type or level, so this button is always
        // enabled.
        return 27 + "," + 43 + "|" + 1;
    }

    public Sprite GetIcon()
    {
        return WorldUtils.GetLegendIcon(_landtype);
    }

    public string GetPathName()
    {
        var name = Cfg.LegendPirate.GetLegendPirateName(_landtype, _landLv);
        return string.Format(Lang.Get("击败{0}"), name);
    }
}




/// <summary>
/// 捕获装备、塑能模块等不足时，前往获取的对话框面板
/// </summary>
public class _D_GetEquipItem : Dialog
{
    private Image _icon;
    private Text _itemDesc;
    private Text _needNum;
    private Text _itemName;
    private Button _closeBtn;
    private int _itemId, _needCount;
    ListView _list;
    List<int> _pathList;

    /// <summary>
    /// Selects which refresh the item and resource listeners run: true after OnShow(itemId), false
    /// after OnShow(itemId, needCount).
    /// </summary>
    bool _isStateMission;        // 状态文件任务引用
    GameObject _pathList1;
    ListView _list2;
    GameObject _itemInfo;
    GameObject _pathList2;
    /// <summary>
    /// Mission mode hides the item info panel and lists every configured path in the second list,
    /// with no owned count.
    /// </summary>
    public void OnShow(int itemId)
    {
        this._itemId = itemId;
        this._isStateMission = true;

        RefreshStateMission();
        RefreshStaticStateMission();
    }

    void RefreshStateMission()
    {
        _list2.Clear();
        var pathList = Cfg.ItemPath.GetPathList(_itemId);
        int count = pathList.Count;
        for (int i = 0; i < count; ++i)
        {
            // Passing true makes each row hide its button when the path's appear condition is not
            // met.
            _list2.AddItem<PathItem>().Refresh(pathList[i],true);
        }
    }

    void RefreshStaticStateMission()
    {
        _itemInfo.SetActive(false);
        _pathList1.SetActive(false);
        _pathList2.SetActive(true);

        // Item id -101 selects one wording and any other id the other; no item lookup is done.
        _itemName.text = Lang.Get("获取装备{0}", _itemId == -101 ? "材料" : "图纸");
    }

    protected override void OnCreate()
    {
        // Both item and resource updates refresh the list for the current mode while the dialog is
        // showing.
        EventCenter.Instance.UpdatePlayerItem.AddListener(() =>
        {
            if (IsShowing)
            {
                if (this._isStateMission) RefreshStateMission();
                else Refresh();
            }
            
        });
        EventCenter.Instance.UpdateResInfo.AddListener(() =>
        {
            if(IsShowing)
            {
                if (this._isStateMission) RefreshStateMission();
                else Refresh();
            }
        });
        _closeBtn.onClick.AddListener(Close);
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _icon = transform.Find<Image>("Main/Inf/Img_icon");
        _itemDesc = transform.FindText("Main/Inf/Text_ItemDesc");
        _needNum = transform.FindText("Main/Inf/Text_num");
        _itemName = transform.FindText("Main/Text_ItemName");
        _itemInfo = transform.Find("Main/Inf").gameObject;
        _pathList1 = transform.Find("Main/List_01").gameObject;
        _pathList2 = transform.Find("Main/List_01_01").gameObject;
        _closeBtn = transform.Find<Button>("CloseButton");
        // The "01" child of List_01's content is registered as the template for KrBuyItem rows in
        // _list.
        var model = transform.Find<GameObject>("Main/List_01/ScrollView/ViewPort/Content/01");
        _list = ListView.Create<PathItem>(transform.Find("Main/List_01/ScrollView"));
        _list2 = ListView.Create<PathItem>(transform.Find("Main/List_01_01/ScrollView"));
        _list.AddItemModel<KrBuyItem>(model);
    }

    /// <summary>
    /// Normal mode: static item info is drawn once, then Refresh builds the owned count and path
    /// list, and event refreshes repeat only the latter.
    /// </summary>
    public void OnShow(int itemId, int needCount)
    {
        _isStateMission = false;
        _itemId = itemId;
        _needCount = needCount;
        RefreshStatic();
        Refresh();
    }

    void Refresh()
    {
        var hasValue = Singleton<BagInfo>.Instance.GetItemCount(_itemId);
        var color = hasValue >= _needCount ? "#00ff00ff" : "#ff0000ff";
        _needNum.text = string.Format(Lang.Get("拥有数量：<color={2}>{0}</color>/{1}"), GLobal.NumFormat(hasValue), GLobal.NumFormat(_needCount), color);
        _list.Clear();
        // _pathList is kept in a field because AddPathItem may run later as a callback and reads
        // it from there.
        _pathList = Cfg.ItemPath.GetPathList(_itemId);
        var hasStarShop = false;
        for (int i = 0; i < _pathList.Count; ++i)
        {
            var pid = _pathList[i];
            if (Cfg.ItemPath.IsStarShop(pid))
            {
                hasStarShop = true;
                break;
            }
        }
        // If any path is a star shop, list building is deferred by passing AddPathItem to
        // VipShopInfo as a callback; otherwise it runs at once.
        if (hasStarShop)//获取可购买的星系物品并添加至列表中
        {
            Singleton<VipShopInfo>.Instance.SetSellItemsInStarShop(AddPathItem);
        }
        else
        {
            AddPathItem();
        }
    }

    void RefreshStatic()//静态刷新
    {
        _itemInfo.SetActive(true);
        _pathList2.SetActive(false);
        _pathList1.SetActive(true);

        _itemName.text = Cfg.Item.GetItemName(_itemId);
        _itemDesc.text = Cfg.Item.GetItemDesc(_itemId);
        _icon.sprite = Cfg.Item.GetItemIcon(_itemId);
    }

    void AddPathItem()//添加道具列表
    {
        // Consecutive paths that share both priority and guide appear once. Example: A(1,"x"),
        // B(1,"x"), C(2,"x") adds A, skips B, adds C.
        int lastPriority = -1;
        string lastGuide = string.Empty;
        for (int i = 0; i < _pathList.Count; ++i)
        {
            var pid = _pathList[i];
            var data = Cfg.ItemPath.GetData(pid);

            var curPriority = data.priority;
            var curGuide = data.guide;
            if (ConditionHelper.Meet(data.appear_condition))
            {
                if (lastPriority == curPriority && lastGuide == curGuide)
                {
                    continue;
                }

                AddPathItemByPid(pid);
            }
            // Last values are updated for every path, including ones whose appear condition
            // failed.
            lastPriority = curPriority;
            lastGuide = curGuide;
        }
    }

    void AddPathItemByPid(int pid)
    {
        if (Cfg.ItemPath.IsKrBuy(pid))
        {
            _list.AddItem<KrBuyItem>().Refresh(pid, _itemId);
            return;
        }
        // Resource-collection paths are dropped once TaxInfo.free_count reaches zero or below.
        if (Cfg.ItemPath.IsCollectRes(pid) && Singleton<ResInfo>.Instance.TaxInfo.free_count <= 0)
        {
            return;
        }
        if (Cfg.ItemPath.IsStarTreasury(pid) && (!StarTreasureIsOpen()))
        {
            return;
        }
        _list.AddItem<PathItem>().Refresh(pid);
    }
    /// <summary>
    /// False when the blackhole feature is off. At one specific _BHB_STATUS step, the result is
    /// true only if the castle-info callback has set it with non-null data by the time the method
    /// returns. At any other step it is true.
    /// </summary>
    public bool StarTreasureIsOpen()
    {
        var result = false;
        if (GameSceneWorld.ENABLE_BLACKHOLE == false)
        {
            return result;
        }

        if (_BHB_STATUS.Inst.GetStep() == (int)_BHB_STEP.BOSS战结束到夺取宝藏可能bug修复)
        {
            WorldInfo.Inst.GetCastleInfoByPlanetId(1250250, delegate (P_NpcPlanetParams data)
            {
                if (data != null)
                {
                    result = true;
                }
            });
        }
        else
        {
            result = true;
        }
        return result;
    }
    class PathItem : ListItem
    {
        private Image _icon;
        private Text _name;
        private Text _desc;
        private Button _get;
        private Text _btnText;
        private int _pid;
        public override void OnCreate()
        {
            _icon = transform.Find<Image>("Image/Img_icon");
            _name = transform.Find<Text>("Text_name");
            _desc = transform.Find<Text>("Text_desc");
            _get = transform.Find<Button>("Btn_get");
            _btnText = transform.Find<Text>("Btn_get/Text_get");
            _get.onClick.AddListener(() =>
            {
                // Star-treasury paths enter the world at planet 1250250 and open the reward dialog
                // instead of running a guide.
                if (Cfg.ItemPath.IsStarTreasury(_pid))
                {
                    WorldConfig.WorldController.EnterWorld(true, 1250250);
                    var dialog = DialogManager.Show<_D_BlackHoleBattle_Reward>();
                    dialog.OnShow();
                    return;
                }
                MissionUtils.DoCustomFlow(Cfg.ItemPath.GetData(_pid).guide);
            });
        }

        /// <summary>
        /// isStateMission is set only in mission mode; normal mode filters paths by appear
        /// condition before rows are created.
        /// </summary>
        public void Refresh(int pid , bool isStateMission = false)
        {
            _pid = pid;
            _name.text = Cfg.ItemPath.GetPathTitle(pid);//去哪获取标题
            _desc.text = Cfg.ItemPath.GetDescByPid(pid);//去哪获取描述
            _icon.sprite = Cfg.ItemPath.GetIcon(pid);//图片
            _btnText.text = Cfg.ItemPath.GetBtnText(pid);//按钮文字
            _get.image.color = Cfg.ItemPath.GetBtnColor(pid);//按钮颜色
            // 任务静态只有满足出现条件时带按钮
            if (isStateMission && !ConditionHelper.Meet(Cfg.ItemPath.GetData(pid).appear_condition))
                _get.gameObject.SetActive(false);
        }

    }

    class KrBuyItem : ListItem
    {
        private Image _icon;
        private Text _name;
        private Text _desc;
        private Button _get;
        private Text _btnText;
        private int _pid, _itemid;
        public override void OnCreate()
        {
            _icon = transform.Find<Image>("Image/Img_icon");
            _name = transform.Find<Text>("Text_name");
            _desc = transform.Find<Text>("Text_desc");
            _get = transform.Find<Button>("Btn_get");
            _btnText = transform.Find<Text>("Btn_get/Text_get");
            _get.onClick.AddListener(() =>
            {
                // The current gold price is read at click time, not cached from Refresh.
                var price = Cfg.ShopItem.GetItemGoldPrice(_itemid);
                var opCode = (int)PromptCode.BuyGold;
                // When the BuyGold prompt value is false, the purchase is sent without
                // confirmation, provided IsCountEnough passes for the price.
                if (!Singleton<PromptInfo>.Instance.GetValue(opCode))
                {
                    if (ItemHelper.IsCountEnough(10, price))
                    {
                        Rpc.SendWithTouchBlocking("buyItem", Json.ToJsonString(_itemid, 1), delegate (int data)
                        {
                            // The server's returned int is subtracted from gold, and one unit of
                            // the item is added locally.
                            Uinfo.Instance.Player.AddGold(-data);
                            Uinfo.Instance.AddItem(_itemid, 1);
                            MessageManager.Show(Lang.Get("购买成功"));
                        });
                    }
                }
                else
                {
                    var isPrompt = Singleton<PromptInfo>.Instance.GetValue(opCode);
                    // Otherwise a yes/no alert showing the price is opened, and its prompt
                    // checkbox starts from the stored value.
                    var alert = _AlertWithPrompt.YesNo(string.Format(Lang.Get("确定花费{0}氪晶购买{1}×1吗？"), price, Cfg.Item.GetItemName(_itemid)), price, isPrompt);

                    alert.SetYesCallbackWithPrompt(() =>
                    {
                        // The checkbox choice is stored before the funds check, so it is saved
                        // even when the purchase does not happen.
                        Singleton<PromptInfo>.Instance.SetPrompt(opCode, alert.setPrompt);
                        if (ItemHelper.IsCountEnough(10, price))
                        {
                            alert.Close();
                            Rpc.SendWithTouchBlocking("buyItem", Json.ToJsonString(_itemid, 1), delegate (int data)
                            {
                                Uinfo.Instance.Player.AddGold(-data);
                                Uinfo.Instance.AddItem(_itemid, 1);
                                MessageManager.Show(Lang.Get("购买成功"));
                            });
                        }
                        else
                        {
                            alert.Close();
                        }
                    });
                }
            });
        }
        public void Refresh(int pid, int itemId)
        {
            _pid = pid;
            _itemid = itemId;
            _name.text = Cfg.ItemPath.GetPathTitle(pid);
            var needKrCount = Cfg.ShopItem.GetItemGoldPrice(itemId);
            // The path description is used as a format string, with the gold price filling {0}.
            _desc.text = string.Format(Cfg.ItemPath.GetDescByPid(pid), needKrCount);
            _icon.sprite = Cfg.ItemPath.GetIcon(pid);
            _btnText.text = Cfg.ItemPath.GetBtnText(pid);
            _get.image.color = Cfg.ItemPath.GetBtnColor(pid);
        }
    }
}
