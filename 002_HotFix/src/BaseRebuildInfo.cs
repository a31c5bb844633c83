/*
 * Holds base-rebuild reward data from the server and decides whether the rebuild dialog is shown.
 * Init parses the comma-separated reward string into RewardList, whose size is the rebuild count
 * that IsRebuild and DoLoginFlowChain check. A push with opcode 2045 triggers Refresh and then
 * shows or refreshes the dialog. GetAward claims the rewards and adds them to the player's items.
 * Finishing construction at position 30 while that building is at level 4 or higher increments
 * senior_rebuild_count locally.
 */
using System;
using System.Collections.Generic;

public class P_BaseRebuildItem{
    public string reward; //发奖字符串脚本处理
    public int senior_rebuild_count;
    public int type;
}

public class BaseRebuildInfo : Singleton<BaseRebuildInfo> {

    public List<RewardItem> RewardList = new List<RewardItem>();
    public P_BaseRebuildItem Info = new P_BaseRebuildItem();

    public override void Begin() {
        EventCenter.Instance.ConstructingFinish.AddListener(delegate(P_BuildingTeamInfo teamInfo) {
            // Only position 30 at level 4 or higher counts; the increment is local and overwritten
            // by the next Init.
            if (teamInfo.building_pos == 30 && Uinfo.Instance.Building.GetBuildingInfo(30).building_level >= 4) {
                Info.senior_rebuild_count++;
            }
        });
    }

    public override void OnLoadingFinish() {
        EventCenter.Instance.Push.AddListener(delegate(int opcode, string jsonString) {
            if (opcode == 2045)//有别的玩家攻击我
            {
                // Order inside the callback: fresh data first, then the BaseMoveByAtk broadcast,
                // then the dialog check that reads the new RewardList.
                Refresh(delegate {
                    EventCenter.Instance.BaseMoveByAtk.Broadcast();
                    IsRebuild();
                });
            }
        });
    }

    /// <summary>
    /// Guide step that opens the rebuild dialog, or refreshes it if already open, and finishes as
    /// soon as the dialog is no longer shown.
    /// </summary>
    public class G_BaseRebuild : GuideFlow {
        public G_BaseRebuild(int mid, string str) : base(mid, str) {
        }

        protected override void Start() {
            if (DialogManager.IsDialogShown<_D_BaseRebuild>()) {
                DialogManager.GetInstanceOfDialog<_D_BaseRebuild>().RefreshUi();
            }
            else {
                DialogManager.Show<_D_BaseRebuild>().OnShow();
            }
        }

        public override void Update() {
            if (!DialogManager.IsDialogShown<_D_BaseRebuild>()) {
                OnFinish();
            }
        }
    }

    /// <summary>
    /// Adds no login step when there are no pending rewards.
    /// </summary>
    public BehaviorNode DoLoginFlowChain() {
        if (GetBaseRebuildCount() <= 0) {
            return null;
        }
        return new BaseRebuildInfo.G_BaseRebuild(-1, "");
    }

    public void IsRebuild() {
        if (GetBaseRebuildCount() > 0) {
            if (DialogManager.IsDialogShown<_D_BaseRebuild>()) {
                DialogManager.GetInstanceOfDialog<_D_BaseRebuild>().RefreshUi();
            }
            else {
                DialogManager.Show<_D_BaseRebuild>().OnShow();
            }
        }
    }

    /// <summary>
    /// A null payload becomes an empty info object; each comma-separated part of reward becomes one
    /// RewardItem, so a reward with two comma-separated parts gives a count of 2. RewardList is
    /// cleared first, so a repeated Init never accumulates entries.
    /// </summary>
    public void Init(P_BaseRebuildItem data) {
        
        RewardList.Clear();
        Info = data ?? new P_BaseRebuildItem();
        if (data != null && !string.IsNullOrEmpty(data.reward)) {
            string[] items = data.reward.Split(',');
            foreach (var rewardItem in items) {
                RewardItem o = new RewardItem(rewardItem);
                RewardList.Add(o);
            }
        }
    }

    public void Refresh(Action callback) {
        Rpc.SendWithTouchBlocking<P_BaseRebuildItem>("getBaseBattleRobBackInfo", null, delegate(P_BaseRebuildItem data) {
            Init(data);
            EventCenter.Instance.BaseRebuildCountUpdate.Broadcast();
            if (callback != null) callback();
        });
    }

    
    /// <summary>
    /// 领取奖励
    /// </summary>
    public void GetAward(Action callback, Action callback_error) {
        // The reply list is turned into an item string, added to the player's items and shown.
        // RewardList is not cleared here, so the count stays until the next Refresh.
        Rpc.SendWithTouchBlocking<List<P_Item3>>("getBaseBattleRobBackReward", null, delegate(List<P_Item3> data) {
            string awardStr = GlobalUtils.ToItemStr3(data);
            Uinfo.Instance.AddItem(awardStr, true);
            MessageManager.ShowRewards(awardStr);
            if (callback != null) {
                callback();
            }
        },
        delegate(string msg) {
            if (callback_error != null) {
                callback_error();
            }
        });
    }

    /// <summary>
    /// The count is the number of parsed reward entries, not senior_rebuild_count.
    /// </summary>
    public int GetBaseRebuildCount() {
        return RewardList.Count;
    }
}
