/*
 * Sends a resolveGraph request for an id and count, adds the reply's get_item to the player, and
 * passes cost_item to AddItem with false. A reward dialog is shown only when get_item is
 * non-empty, and after that the optional callback runs.
 */
using System;

public class ResolveGraphInfo : Singleton<ResolveGraphInfo>
{
    public void GetResolveGraph(int id, int count, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_ResolveGraphGetData>("resolveGraph", Json.ToJsonString(id, count), (data) =>
            {
                Uinfo.Instance.AddItem(data.get_item);
                Uinfo.Instance.AddItem(data.cost_item, false);
                if (!string.IsNullOrEmpty(data.get_item))
                {
                    _D_ShowRewards showRewards = DialogManager.Show<_D_ShowRewards>();
                    showRewards.OnShowEquipResolve(new P_UseItem { get_items = data.get_item, cost_items = data.cost_item });
                }
                if (callback != null)
                {
                    callback();
                }
            });
    }
}

public class P_ResolveGraphGetData
{
    public string get_item;
    public string cost_item;
}
