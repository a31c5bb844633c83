/// <summary>
/// Pair of exchange_id and exchange_num that FindExchangeInfoById searches.
/// </summary>
public class P_2110ExchangeInfo
{
    public int exchange_id;
    public int exchange_num;
}
