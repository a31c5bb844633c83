/*
 * Keeps the client state of activity 2113. On initialisation the server's goods list is sorted
 * into three lists by item type, and screens fetch those lists by type. Buy starts a real-money
 * purchase: it asks the player to confirm, gets an order id from the server over RPC, requests a
 * refresh of the activity and passes the order to the platform SDK. A push listener registered in
 * OnInited adds and shows the items named under "get" when the gift-arrange push arrives. Each
 * Act2113ItemInfo wraps one server item and builds its payment record from the payment config when
 * it has a payment id.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 双11礼包信息
/// </summary>
public class ActInfo_2113 : ActivityInfo
{
    private static ActInfo_2113 _inst;

    public static ActInfo_2113 Inst
    {
        get
        {
            // Cached after the first lookup and also reset by InitUnique; unlike the other
            // activity getters it never checks whether the activity is still running.
            if (_inst == null)
            {
                _inst = (ActInfo_2113)Singleton<ActivityManager>.Instance.GetActivityInfo(2113);
            }
            return _inst;
        }
    }

    public override bool OnInited()
    {
        //购买成功处理
        EventCenter.Instance.Push.AddListener((t, s) =>
        {
            // Every push passes through this listener, but only the gift-arrange opcode is
            // handled; its JSON payload must carry a "get" field, whose string form is handed on
            // as the item list.
            if (t == (int)OPCode.PUSH_ACT_2113_GIFT_ARRANGE)
            {
                var giftArrayStr = JsonMapper.ToObject(s)["get"].ToString();
                Uinfo.Instance.AddItemAndShow(giftArrayStr);
            }
        });

        return true;
    }

    public override void InitUnique()
    {
        base.InitUnique();
        _inst = (ActInfo_2113)Singleton<ActivityManager>.Instance.GetActivityInfo(2113);

        // The activity's avalue must hold a "data" entry, whose JSON is mapped onto P_Act2113Data;
        // a null result stops initialisation with an exception before any list is touched.
        var data = JsonMapper.ToObject<P_Act2113Data>(_data.avalue["data"].ToString());
        if (data == null)
        {
            throw new System.ArgumentNullException("goodsInfo");
        }

        InitData(data);
    }

    /// <summary>
    /// 数据初始化
    /// </summary>
    private void InitData(P_Act2113Data serverData)
    {
        // Clearing first means a repeated InitUnique replaces the lists rather than appending to
        // them; callers that kept a list from GetGoodListByType see it emptied and refilled,
        // because the same instances are reused.
        _itemList1.Clear();
        _itemList2.Clear();
        _itemList3.Clear();

        foreach (var serverItem in serverData.goods_info)
        {
            var itemInfo = new Act2113ItemInfo(serverItem);
            // Items whose type is not 1, 2 or 3 are wrapped but not stored anywhere.
            switch (serverItem.type)
            {
                case 1: _itemList1.Add(itemInfo); break;
                case 2: _itemList2.Add(itemInfo); break;
                case 3: _itemList3.Add(itemInfo); break;
            }
        }
    }

    /// <summary>
    /// 通过type获得物品列表
    /// type:1为随机礼包，2为每日礼包，3为超值商城
    /// </summary>
    public List<Act2113ItemInfo> GetGoodListByType(int type)
    {
        // Returns the live list, not a copy; an unknown type gives null, so callers must check for
        // it.
        switch (type)
        {
            case 1:
                return _itemList1;
            case 2:
                return _itemList2;
            case 3:
                return _itemList3;
            default:
                return null;
        }
    }
    
    private List<Act2113ItemInfo> _itemList1 = new List<Act2113ItemInfo>();
    private List<Act2113ItemInfo> _itemList2 = new List<Act2113ItemInfo>();
    private List<Act2113ItemInfo> _itemList3 = new List<Act2113ItemInfo>();

    /// <summary>
    /// Server timestamp of the last confirmed purchase; it starts at 0, so the first purchase is
    /// not throttled.
    /// </summary>
    private long _buyTime;

    public void Buy(P_Pay pay, int id1, int id2, string id3Str)
    {
        // Blocks a new purchase while fewer than 2 timestamp units have passed since the last
        // confirmation; e.g. _buyTime 1000 and now 1001 gives 1 < 2, so the warning shows and
        // nothing is sent.
        if (TimeManager.ServerTimestamp - _buyTime < 2)
        {
            Alert.Ok(Lang.Get("请勿快速重复购买"));
            return;
        }

        var platform = PlatformSdk.GetInstance();
        var alert = Alert.YesNo(Lang.Get("确定以{0}价格购买礼包组合?", pay._price));
        alert.SetYesCallback(() =>
        {
            // Stamped only once the player confirms, so dismissing the dialog does not start the
            // throttle.
            _buyTime = TimeManager.ServerTimestamp;
            // The price goes out multiplied by 100, so a GetPriceNum of 6 is sent as 600; id1, id2
            // and id3Str are passed through unchanged.
            var param = Json.ToJsonString(new object[] {
                platform.getPlatformName(),
                pay.GetPriceNum() * 100,
                User.BattleServer.index,
                pay._id, //支付Id
                id1,
                id2,
                id3Str
            });

            // Runs once the server returns the order id: the activity refresh is requested first,
            // then the platform payment is started with the order id and price level.
            Rpc.SendWithTouchBlocking<int>("createAct2113PayOrder", param, (orderId) =>
            {
                //更新信息（主要是为了刷新数量限制）
                Singleton<ActivityManager>.Instance.RequestUpdateActivityById(2113, null);
                //设置苹果价格挡次
                int appLevel = Cfg.Payment.GetPriceLevel(pay._id);
                var sendData = SdkHelper.CreatePayData(orderId.ToString(), appLevel.ToString(), pay.GetName(), pay.GetPriceNum());
                platform.DoPay(sendData);
            });

            // Closed inside the yes callback right after the RPC is sent, not after its reply.
            alert.Close();
        });
    }
}

/// <summary>
/// 商品信息
/// </summary>
public class Act2113ItemInfo
{
    public int Id { get; private set; }

    public int Type { get; private set; }

    private int buyCount;
    private int limitCount;

    /// <summary>
    /// Remaining purchases, e.g. limit 5 with 2 bought gives 3; with limitCount 0, IsLimit is false
    /// and this comes out as zero or below.
    /// </summary>
    public int leftCount { get { return limitCount - buyCount; } }

    public bool IsLimit { get { return limitCount != 0; } }

    private int paymentId;

    public int PayId { get { return paymentId; } }

    private string goods;

    /// <summary>
    /// A new P_Item is parsed from the goods string on each access.
    /// </summary>
    public P_Item Item { get { return new P_Item(goods); } }

    public P_Pay Pay { get; private set; }

    public Act2113ItemInfo(P_Act2113Item data)
    {
        this.Id = data.id;
        this.Type = data.type;
        this.buyCount = data.buy_count;
        this.limitCount = data.limit_buy_count;
        this.paymentId = data.payment_id;
        this.goods = data.goods;
        // Pay stays null for items without a payment id; otherwise it is filled from the payment
        // config entry and PayConfig's price for that id.
        if (PayId != 0)
        {
            var payCfg = Cfg.Payment.GetData(PayId);
            this.Pay = new P_Pay()
            {
                _id = payCfg.id,
                _name = payCfg.name,
                _price = PayConfig.GetPrice(payCfg.id),
                _qua = payCfg.qua,
                _desc = payCfg.desc,
            };
        }
    }
}

public class P_Act2113Item
{
    public int buy_count;
    public int id;
    public int type;
    public int limit_buy_count;
    public int payment_id;
    public string goods;
}

public class P_Act2113Data
{
    public List<P_Act2113Item> goods_info;
}
