/*
 * Builds payable product entries from the payment table and formats their prices in the active
 * currency. The currency starts as STORE, the enum's zero value, until OnProductList receives the
 * store's product list. That call caches the products by product id and picks the currency from
 * the first product and the region. GetPrice returns the store price when a cached product matches
 * a row's id_price_level, and otherwise a config price with a currency symbol. LogStr collects a
 * text trace of these choices.
 */
using System.Collections.Generic;

public enum PayCurrency
{
    STORE = 0, // 支付货币为store局部标识
    CNY = 1, // 支付货币为人名币
    USD = 2, // 支付货币为美元
}

public static class PayConfig
{
    private static P_Pay[] _payList;
    private static P_Pay _monthCard;
    private static P_Pay _unlockMatrixPlan;
    private static P_Pay _unlockOdyssey;
    private static Dictionary<string, P_Product_Store> _storeProducts;
    private static PayCurrency _payCurrency;

    public static PayCurrency PayCurrency
    {
        get => _payCurrency;
        private set => _payCurrency = value;
    }

    /// <summary>
    /// The entry is rebuilt on every access, so its price follows the current currency.
    /// </summary>
    public static P_Pay MonthCard
    {
        get
        {
            var d = Cfg.Payment.GetData(20071);
            _monthCard = new P_Pay
            {
                _id = d.id,
                _name = d.name,
                _price = GetPrice(d.id),
                _qua = d.qua,
                _desc = d.desc,
            };
            return _monthCard;
        }
    }

    public static P_Pay UnLockOdyssey
    {
        get
        {
            // The entry is built once and cached, so its price stays as computed at first access
            // even if the currency changes later.
            if (_unlockOdyssey == null)
            {
                // _id takes the package's id_price_level, and the price is looked up in the
                // payment table by that value, while _giftId keeps the package id.
                var data = Cfg.OdysseyPrize.GetPayData(10000);
                _unlockOdyssey = new P_Pay
                {
                    _id = data.id_price_level,
                    _giftId = data.id,
                    _name = data.name,
                    _price = GetPrice(data.id_price_level),
                    _desc = data.desc
                };
            }

            return _unlockOdyssey;
        }
    }

    public static P_Pay UnLockMatrixPlan
    {
        get
        {
            // Cached like UnLockOdyssey, so the price is fixed at first access.
            if (_unlockMatrixPlan == null)
            {
                cfg_payment cfg_payment = Cfg.Payment.GetData(20302);
                _unlockMatrixPlan = new P_Pay
                {
                    _id = cfg_payment.id,
                    _name = cfg_payment.name,
                    _price = GetPrice(cfg_payment.id),
                    _qua = cfg_payment.qua,
                    _desc = cfg_payment.desc
                };
            }

            return _unlockMatrixPlan;
        }
    }

    public static P_Pay[] PayList
    {
        get
        {
            int[] array;
            // The region selects one of two fixed sets of six product ids. The array is rebuilt on
            // every access.
            if (PlatformWrap.IsOversea())
            {
                array = new int[] {20071, 20077, 20078, 20079, 20080, 20081};
            }
            else
            {
                array = new int[] {20071, 20091, 20092, 20093, 20095, 20096};
            }

            _payList = new P_Pay[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                var data = Cfg.Payment.GetData(array[i]);
                _payList[i] = new P_Pay
                {
                    _id = data.id,
                    _name = data.name,
                    _price = GetPrice(data.id),
                    _qua = data.qua,
                    _desc = data.desc,
                    _intimacy = data.Get_Intimacy(),
                    _present = data.GetPresentItem(),
                    ext_item = data.GetExtItem()
                };
            }

            return _payList;
        }
    }

    public static string LogStr { get; private set; }

    public static string GetPrice(int productId)
    {
        cfg_payment cfg_payment = Cfg.Payment.GetData(productId);
        // STORE uses the cached product whose key is id_price_level as a string (for example,
        // level 6 looks up "6"). A miss breaks out to the regional default below.
        switch (PayCurrency)
        {
            case (PayCurrency.STORE):
                if (_storeProducts != null && _storeProducts.TryGetValue(cfg_payment.id_price_level.ToString(), out var product))
                {
                    // Every successful store lookup appends to LogStr, which keeps growing until
                    // OnProductList replaces it.
                    LogStr += $"\nPay:{PayCurrency}|level:{cfg_payment.id_price_level}";
                    return product.price;
                }

                break;
            case (PayCurrency.CNY):
                return "￥" + GLobal.ParseFloat(cfg_payment.price_cn);
            case (PayCurrency.USD):
                return "$" + GLobal.ParseFloat(cfg_payment.price_us);
        }

        // Reached only in STORE mode without a matching product, so the price falls back to the
        // regional config price.
        LogStr += $"\nPay:{"Default"}|level:{cfg_payment.id_price_level}";
        if (PlatformWrap.IsOversea())
        {
            return "$" + GLobal.ParseFloat(cfg_payment.price_us);
        }
        else
        {
            return "￥" + GLobal.ParseFloat(cfg_payment.price_cn);
        }
    }

    public static void OnProductList(P_Product_Store[] productArr)
    {
        // Only the first product list received while still in STORE mode is processed. Once the
        // currency becomes CNY or USD, later lists are ignored.
        if (PayCurrency != PayCurrency.STORE)
        {
            return;
        }

        // Replacing LogStr with the product JSON discards the trace accumulated so far.
        LogStr = Json.ToJsonString(productArr);
        _storeProducts = new Dictionary<string, P_Product_Store>();
        for (int i = 0; i < productArr.Length; i++)
        {
            var product = productArr[i];
            // A later product with the same productId overwrites an earlier one.
            _storeProducts[product.productId] = product;
            // Only the first product decides the currency. Outside the overseas region it is
            // always CNY; overseas, a USD code selects USD and anything else stays STORE. An empty
            // array leaves the currency unchanged.
            if (i == 0)
            {
                if (PlatformWrap.IsOversea())
                {
                    if (product.price_currency_code == "USD")
                    {
                        PayCurrency = PayCurrency.USD;
                    }
                    else
                    {
                        PayCurrency = PayCurrency.STORE;
                    }
                }
                else
                {
                    PayCurrency = PayCurrency.CNY;
                }
            }
        }
        
        // The login flow chain is created after the products are cached, even when the array is
        // empty.
        MissionUtils.CreateFlowChainForLogin();
    }
}
