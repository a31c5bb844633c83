using GameLogic;
using JDBfdfbb5210d947dfa579d459b56b502d;
using LitJson;
using Logic;
using militaryCode5DD0D54FF81E46A9BBAB7019F9A03F61;

/// <summary>
/// Data record for one exchange entry, holding its state, two ids, count and price.
/// </summary>
public class ExchangeItemInfo
{
    public bool isSpecial;

    public P_Rebel_state state;

    public int id;

    public int id2;

    public int count;

    public int price;
}
