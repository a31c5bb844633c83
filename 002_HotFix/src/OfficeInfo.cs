/*
 * Handles office level upgrades. Begin rebroadcasts OfficeCanLvUp on item or honor changes so
 * listeners recheck CanOfficeLvUp. OfficeLvUp applies the costs locally after the server accepts.
 */
using UnityEngine;

public class OfficeInfo : Singleton<OfficeInfo>
{
    public override void Begin()
    {
        EventCenter.Instance.UpdatePlayerItem.AddListener(() => { EventCenter.Instance.OfficeCanLvUp.Broadcast(); });
        EventCenter.Instance.UpdatePlayerHonor.AddListener(() => { EventCenter.Instance.OfficeCanLvUp.Broadcast(); });
    }


    /// <summary>
    /// lv must be the level before the upgrade, since the cost comes from the next office data for
    /// it. The callback runs without waiting for the shipyard refresh.
    /// </summary>
    public void OfficeLvUp(int lv, System.Action callback)
    {
        Rpc.SendWithTouchBlocking<P_None>(
            "doOfficeLvUp",
            null,
            (data) =>
            {
                var officeInfo = Cfg.Office.GetNextOfficeData(lv);
                Singleton<PlayerInfo>.Instance.AddHonor(-officeInfo.need_face);
                Uinfo.Instance.AddAndReduceItem("", officeInfo.need_item);
                Uinfo.Instance.Player.UpgradeOfficeLv();
                Uinfo.Instance.ShipYard.Refresh(() =>
                {
                    EventCenter.Instance.ShipAttributeChanged.Broadcast();
                    EventCenter.Instance.OfficeCanLvUp.Broadcast();
                });

                callback?.Invoke();
            });
    }
    
    /// <summary>
    /// False at the last level (no next data), or when the bag holds less of item 18 than need_face
    /// or less of any listed item.
    /// </summary>
    public bool CanOfficeLvUp()
    {
        var nextInfo = Cfg.Office.GetNextOfficeData(Uinfo.Instance.Player.Info.uoffice_lv);
        if (nextInfo == null)
            return  false;

        if (Uinfo.Instance.Bag.GetItemCount(18) < nextInfo.need_face)
            return false;
        
        var needItems = GlobalUtils.ParseItem(nextInfo.need_item);
        for (int i = 0,maxNum = needItems.Length; i < maxNum; i++)
        {
            var item = needItems[i];
            if (Uinfo.Instance.Bag.GetItemCount(item.id) < item.count)
                return false;
        }

        return true;
    }
}
