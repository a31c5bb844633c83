/// <summary>
/// Both refresh methods take ints; units of reachTime and fleetTime are not set here.
/// </summary>
public interface DialogFleetAction
{
    /// <summary>
    /// 刷新获取花费
    /// </summary>
    void RefreshActionCost(int solderNum, int reachTime);

    /// <summary>
    /// 刷新获取耗时
    /// </summary>
    void RefreshFleetTime(int fleetTime);

    /// <summary>
    /// 获取干扰值（无）
    /// </summary>
    /// <returns></returns>
    int GetJammerCount();
}
