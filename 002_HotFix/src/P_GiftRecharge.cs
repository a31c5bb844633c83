using UnityEngine;


/// <summary>
/// Gift recharge activity entry; reward is item text.
/// </summary>
public class P_GiftRecharge
{
    /// <summary>
    /// 礼包活动id
    /// </summary>
    public int id;

    public string reward;
}
