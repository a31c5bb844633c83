/*
 * Plain data record for one exchange entry: ids, count, price, state.
 */
using LitJson;

public class ExchangeItemInfo
{
    public bool isSpecial;

    public P_Rebel_state state;

    public int id;

    public int id2;

    public int count;

    public int price;
}
