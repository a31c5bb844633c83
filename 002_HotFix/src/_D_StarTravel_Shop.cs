/*
 * Shows the Star Travel shop: its items sorted by shop id, a coin count, the refresh count left
 * and a countdown to the next automatic refresh. A per-second timer updates the countdown, and
 * once the refresh time has passed it asks the shop data to refresh, which calls OnShow again and
 * sets a new time. A paid refresh button, a store-update event and the help tip button also feed
 * into OnShow or other dialogs. Closing the dialog asks the main Star Travel dialog to check its
 * guide.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_StarTravel_Shop : Dialog
{
    private Text _txtCoin;
    private Text _txtCount;
    private Text _txtRefreshTime;
    private Button _btnRefresh;
    private Button _btnTip;

    /// <summary>
    /// Server timestamp of the next automatic refresh, reset by each OnShow.
    /// </summary>
    private int _refreshTime;
    private ListView _shopList;

    protected override void InitRef()
    {
        _txtCoin = transform.Find<JDText>("Main_01/Icon/TextCount");
        _txtCount = transform.Find<JDText>("Main_01/TextCount");
        _txtRefreshTime = transform.Find<JDText>("Main_01/TextTime");
        _btnRefresh = transform.Find<Button>("Main_01/ButtonRefresh");
        _btnTip = transform.Find<Button>("Main_01/ButtonTip");

        var listRoot = transform.Find("Main_01/ItemList");
        _shopList = ListView.Create<_StarTravelShopItem>(listRoot);
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        // Subscribed once on create and released at destroy, so the countdown runs for as long as
        // the dialog object exists.
        AddTimePassSecondEvent(OnTimePassHandler);
        // The prompt shows a cost of 10; the yes handler refreshes only if
        // ItemHelper.IsCountEnough passes, and closes the prompt either way.
        _btnRefresh.onClick.AddListener(delegate
                                                 {
                                                     var yn =
                                                         Alert.YesNo(Lang.Get("是否花费{0}氪晶刷新", 10), null);
                                                     yn.SetYesCallback(delegate
                                                     {
                                                         if (ItemHelper.IsCountEnough(10, 10))
                                                         {
                                                             Singleton<StarTravelShopInfo>.Instance.ForceRefreshShop(OnShow);
                                                         }
                                                         yn.Close();
                                                     });
                                                 });
        AddEvent(EventCenter.Instance.StarTravelStoreUpdate, OnShow);
        _btnTip.onClick.AddListener(delegate
        {
            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(HelpType.StarTravelShop, _btnTip.transform.position, Direction.RightDown, 544, new Vector2(-25, 25));
        });
    }

    /// <summary>
    /// Runs every second: shows the time left while it is 0 or more, otherwise requests new shop
    /// data, whose callback OnShow sets the next refresh time.
    /// </summary>
    private void OnTimePassHandler(long ts)
    {
        if (_refreshTime - TimeManager.ServerTimestamp >= 0)
        {
            //刷新截止间
            _txtRefreshTime.text = Lang.Get("自动刷新倒计时") + " " +
                               GLobal.TimeFormat(_refreshTime - TimeManager.ServerTimestamp, false, true);
        }
        else
        {
            GetShopInfo();
        }
    }

    public void OnShow()
    {
        // Stores a per-user flag, keyed by the uid, marking that the shop has been opened.
        PlayerPrefs.SetInt(User.Uid + "starTravelGuideShop", 1);
        _shopList.Clear();
        _txtCoin.text = Lang.Get("剩余数量:{0}",
            Singleton<BagInfo>.Instance.GetItemCount(14110));
        var list = Singleton<StarTravelShopInfo>.Instance.GetShopItems();
        // Sorts ascending by shop_id1, reordering the list object that GetShopItems returns.
        list.Sort((a, b) => a.shop_id1 - b.shop_id1);
        for (var i = 0; i < list.Count; i++)
        {
            var item = _shopList.AddItem<_StarTravelShopItem>();
            item.Refresh(list[i]);
        }

        // The countdown is set here at once so it is correct before the first timer tick.
        _refreshTime = Singleton<StarTravelShopInfo>.Instance.GetRefreshTime();
        _txtRefreshTime.text = Lang.Get("自动刷新倒计时") + " " +
                               GLobal.TimeFormat(_refreshTime - TimeManager.ServerTimestamp, false, true);
        _txtCount.text = Lang.Get("剩余刷新次数:{0}",
            Singleton<StarTravelShopInfo>.Instance.GetRefreshCount());
    }

    public void GetShopInfo()
    {
        Singleton<StarTravelShopInfo>.Instance.Refresh(OnShow);
    }

    /// <summary>
    /// Lets the main Star Travel dialog check its guide after the shop closes.
    /// </summary>
    protected override void OnClose()
    {
        _D_StarTravel.Instance.CheckGuide();
    }
}
