/*
 * Tracks the auto-building state (open flag, remaining and maximum counts) fetched from the server
 * and applies pushes with opcode 2125 that report item and resource totals. Refresh,
 * RequestStartAutoBuilding and RequestCloseAutoBuilding each replace the cached state through
 * OnRefresh and broadcast UpdateAutoBuilding; start and close also hand the returned building
 * teams to Uinfo. Refresh is also re-run whenever UpdateVipShop fires.
 */
using System.Collections.Generic;
using UnityEngine;

public class P_AutoBuildingInfo {
    public int max_count;
    public int count;
    public bool is_open;
}
public class P_AutoBuildingOperate {
    public List<P_BuildingTeamInfo> building_team;
    public P_AutoBuildingInfo auto_building;
}
public class BuyAutoBuilding {
    public int auto_num;
    public int cost_gold;
}
public class AutoBuilding : Singleton<AutoBuilding> {
    private P_AutoBuildingInfo _autoBuilding = new P_AutoBuildingInfo();
    public const int Price = 100;

    /// <summary>
    /// Registers listeners; the push handler ignores every opcode except 2125.
    /// </summary>
    public override void Begin() {
        EventCenter.Instance.UpdateVipShop.AddListener(Refresh);
        EventCenter.Instance.Push.AddListener(delegate(int opcode, string data) {
            if (opcode != 2125) return;
            var pItems = GlobalUtils.ParseItem6(data);
            bool needRefreshRes = false;
            for (int i = 0, len = pItems.Length; i < len; i++) {
                var pItem = pItems[i];
                int id = pItem.id;
                // Ids up to 7 are resources set to the pushed total; the resource event is
                // broadcast once after the loop rather than per item.
                if (id <= 7) {
                    needRefreshRes = true;
                    Singleton<ResInfo>.Instance.SetRes((ResType)id, pItem.count);
                }
                else {
                    // Other items receive the difference between the pushed total and the current
                    // count, so the push carries absolute totals; e.g. holding 5 and a push of 8
                    // adds 3.
                    Uinfo.Instance.AddItem(id, (int)(pItem.count - Singleton<BagInfo>.Instance.GetItemCount(id)));
                }
            }
            if (needRefreshRes) EventCenter.Instance.UpdateResInfo.Broadcast();
        });
    }

    public void Refresh() {
        Rpc.SendWithTouchBlocking("getAutoBuildingLvUpInfo", null, delegate(P_AutoBuildingInfo data) {
            JDDebug.Dump(data, "getAutoBuildingLvUpInfo");
            // A previous count of zero or less is recorded as -1, so the closing message appears
            // only when a positive count drops to zero or below.
            int oldCount = -1;
            if (_autoBuilding.count > 0) oldCount = _autoBuilding.count;
            OnRefresh(data);
            EventCenter.Instance.UpdateAutoBuilding.Broadcast();
            if (_autoBuilding.count <= 0 && oldCount > 0) {
                MessageManager.Show(Lang.Get("自动建造现已关闭"));
            }
        });
    }

    /// <summary>
    /// Adds locally without a server call and caps the result at 10; e.g. 8 plus 5 becomes 10.
    /// There is no lower bound.
    /// </summary>
    public void AddCount(int count) {
        if (_autoBuilding != null) {
            _autoBuilding.count += count;
            _autoBuilding.count = Mathf.Min(10, _autoBuilding.count);
            EventCenter.Instance.UpdateAutoBuilding.Broadcast();
        }
    }

    public void RequestStartAutoBuilding() {
        Rpc.SendWithTouchBlocking<P_AutoBuildingOperate>("enableAutoBuildingLvUp", null, delegate(P_AutoBuildingOperate data) {
            OnRefresh(data.auto_building);
            EventCenter.Instance.UpdateAutoBuilding.Broadcast();
            Uinfo.Instance.BuildingTeam.OnRefresh(data.building_team);
            MessageManager.Show(Lang.Get("自动建造已经开启"));
        });
    }

    public void RequestCloseAutoBuilding() {
        Rpc.SendWithTouchBlocking<P_AutoBuildingOperate>("disableAutoBuildingLvUp", null, delegate(P_AutoBuildingOperate data) {
            OnRefresh(data.auto_building);
            EventCenter.Instance.UpdateAutoBuilding.Broadcast();
            Uinfo.Instance.BuildingTeam.OnRefresh(data.building_team);
            MessageManager.Show(Lang.Get("自动建造现已关闭"));
        });
    }

    /// <summary>
    /// Replaces the cached object outright rather than copying fields.
    /// </summary>
    private void OnRefresh(P_AutoBuildingInfo data) {
        _autoBuilding = data;
    }

    public int GetMaxCount() {
        return _autoBuilding.max_count;
    }

    public int GetLeftCount() {
        return _autoBuilding.count;
    }

    public bool IsOpen() {
        return _autoBuilding.is_open;
    }
}
