/// <summary>
/// Tunnel states are explicit, from 0 to 4, with InBattle as the default.
/// </summary>
public enum TunnelShipState
{
    //战斗
    InBattle = 0,

    //驻守
    InDefense = 1,

    //挖矿
    InMine = 2,

    //自由
    Free = 3,

    //跃迁中
    Tunning = 4
}
