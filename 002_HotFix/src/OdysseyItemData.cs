/*
 * One Odyssey prize row: claim flags set by OdysseyInfo.Init, with reach and prize items read from
 * config on each access.
 */
using System.Collections.Generic;

public class OdysseyItemData
{
    public bool IsAvailable => Singleton<OdysseyInfo>.Instance.Exp >= Cfg.OdysseyPrize.GetData(Id).exp;
    public int Id;
    public P_Item ItemFree => Cfg.OdysseyPrize.GetFreePrize(Id);
    public List<P_Item> ItemProList => Cfg.OdysseyPrize.GetProPrizeList(Id);
    public bool IsGetReward1;
    public bool IsGetReward2;
}
