using UnityEngine;


/// <summary>
/// One store product returned by the SDK product list.
/// </summary>
public class P_Product_Store
{
    public string productId;

    /// <summary>
    /// 本地化价格
    /// </summary>
    public string price;

    /// <summary>
    /// 货币代码
    /// </summary>
    public string price_currency_code;
}
