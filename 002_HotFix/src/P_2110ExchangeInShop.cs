/*
 * Shop reply; ExchangeInShop replaces Info.shop_info with its shop_info list.
 */
using System.Collections.Generic;

public class P_2110ExchangeInShop
{
    public string cost_item;
    public string get_item;
    public int exchange_num;
    public List<P_2110ExchangeInfo> shop_info;
}
