public enum PayCurrency
{
    /// <summary>
    /// DEFAULT is zero and is what an unset field reads.
    /// </summary>
    DEFAULT,
    /// <summary>
    /// 人名币结算		
    /// </summary>
    CNY,
    /// <summary>
    /// 美元结算
    /// </summary>
    USD,
    /// <summary>
    /// 受益于应用商店的结算货币的特殊处理
    /// </summary>
    STORE,
}
