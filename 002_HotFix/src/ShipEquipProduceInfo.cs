/*
 * Sends one ship-equipment build request by equipment id. On the reply it adds the gained items,
 * passes the cost items to AddItem with false, and shows the rewards. It then stores the id in
 * PlayerPrefs under the user id and broadcasts GetNewShipEquip.
 */
using System;
public class ShipEquipProduceInfo:Singleton<ShipEquipProduceInfo>
{
    //打造战舰装备
    public void Produce(int eid, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_MailReward>("makeEquipment", Json.ToJsonString(eid),
            delegate(P_MailReward data)
            {
                Uinfo.Instance.AddItem(data.get_items,true);
                Uinfo.Instance.AddItem(data.cost_item, false);
                MessageManager.ShowRewards(data.get_items);
                UnityEngine.PlayerPrefs.SetInt(User.Uid.ToString() + "weaponFactoryEid", eid);
                EventCenter.Instance.GetNewShipEquip.Broadcast();
                if (callback != null)
                    callback();
            });
    }
}
