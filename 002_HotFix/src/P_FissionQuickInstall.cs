using System.Collections.Generic;
/// <summary>
/// Reply to a fission quick install: items spent, cards placed, particles left and coins returned.
/// </summary>
public class P_FissionQuickInstall {

    public string cost_item;  // //【第一个二维数组】参考 rpc方法返回的cost_item说明
    public List<P_FissionStationShopItem> card_list;  // //【第二个二维数组】参考 rpc方法返回的card_list说明
    public int particle;   //   剩余粒子数
    public int return_coin; //   返回的金币个数

}
