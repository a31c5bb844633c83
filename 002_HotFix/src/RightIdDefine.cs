/// <summary>
/// 特权功能 id (VipShopInfo.IsFuncStart, EventCenter.GetNewFunc).
/// </summary>
public enum RightIdDefine
{
    PerProduce = 1, //材料预生产
}
