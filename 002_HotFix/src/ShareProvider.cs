/*
 * Builds and runs the flow for sharing a game record to chat. A caller gets a handler from
 * CreatShareInfo and calls ShareOnClick with the record's arguments. The base class checks the
 * commander level, asks which channel to use, appends a channel value and passes the arguments to
 * DoShare. DoShare picks the free or crystal path, and each subclass's ShareInfo override sends
 * the RPC and applies the reply to the stored daily count and gold.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public static class IShareToChat
{
    /// <summary>
    /// Any type not listed returns null, so callers must check the result before calling
    /// ShareOnClick.
    /// </summary>
    public static InfoForShare CreatShareInfo(ShareType type)
    {
        switch(type)
        {
            case ShareType.ScoutMail:
                return new ShareScoutMailInfo();
            case ShareType.BattleMail:
                return new ShareBattleMailInfo();
            case ShareType.ShipInfo:
                return new ShareShipInfo();
            case ShareType.StarDestroy:
                return new ShareStarDestroyerMailInfo();
            case ShareType.FleetInfo:
                return new ShareOneFleetInfo();
            default:
                return null;
        }
    }
}

public class InfoForShare
{
    /// <summary>
    /// count is the number of shares already used today, copied by each subclass constructor, and
    /// max_count is the free limit; the fleet handler sets -1 and 0 to take the plain prompt and
    /// skip the cost path.
    /// </summary>
    public int count;
    public int max_count;
    public int _shareNeedKr;
    public string _freeShare;
    public string _spendKr;
    public string _shareInfo;

    public InfoForShare()
    {
        _shareNeedKr = 5;
        _spendKr = string.Format(Lang.Get("本日免费分享次数用尽，继续分享需消耗{0}x{1}"), Lang.Get("氪晶"),_shareNeedKr);
    }
    public void ShareOnClick(params object[] objs)
    {
        // The level limit comes from the alliance-talk entry and applies to both channels, because
        // it is checked before a channel is chosen.
        int lv_cha =Cfg.TalkLimit.GetData((int)TalkType.ToLeague).user_lv;
        if (Uinfo.Instance.Player.Info.ulevel< lv_cha)
        {
            Alert.Ok(string.Format(Lang.Get("需要指挥官{0}级才能发送消息"),lv_cha),null);
            return;
        }

        // Prompt choice with max_count 3: count 3 gives the crystal-cost text, count 1 gives the
        // free text with 2 shares left, and count -1 gives the plain question naming _shareInfo.
        if (count >= max_count)
            _freeShare = string.Format(_spendKr, _shareNeedKr,ItemId.Gold);
        else
            if (count >= 0)
            _freeShare = string.Format(Lang.Get("是否将该信息分享到聊天频道？您今日还可以分享{0}次"), (max_count - count));
        else
            _freeShare = string.Format(Lang.Get("是否将该{0}分享到聊天频道？"), _shareInfo);
        var dialog = Alert.YesNo(_freeShare);
        dialog.SetNoButonText(Lang.Get("世界频道"));
        dialog.SetYesButonText(Lang.Get("联盟频道"));
        dialog.transform.Find<Image>("Main/Button/BtnNo").color = _ColorConfig.ButtonGreen;
        dialog.transform.Find<Image>("Main/Button/BtnYes").color = _ColorConfig.ButtonGolden;
        // The extra slot holds the channel value. Both callbacks share this array and write the
        // slot just before DoShare: the alliance button writes 1 and the world button writes 3.
        object[] newObjs = new object[objs.Length + 1];
        objs.CopyTo(newObjs, 0);

        dialog.SetYesCallback(() =>
        {
            // 1未加入联盟不开启联盟频道
            if (Singleton<PlayerInfo>.Instance.Info.league_id <= 1)
            {
                MessageManager.Show(Lang.Get("使用联盟频道前请先加入联盟"));
                return;
            }
            newObjs[objs.Length] = 1;
            DoShare(newObjs);
            dialog.Close();
        });
        dialog.SetNoCallback(() =>
        {
            newObjs[objs.Length] = 3;
            DoShare(newObjs);
            dialog.Close();
        });
    }

    void DoShare(params object[] objs)
    {
        // Past the free limit the share must pass the crystal check; otherwise it is sent
        // directly. With -1 and 0 the fleet share is always sent directly.
        if (count >= max_count)
        {
            SharePrompt(objs);
        }
        else
            ShareInfo(objs);
    }

    void SharePrompt(object[] objs)
    {
        // If the player lacks the crystal, nothing is sent.
        if (ItemHelper.IsCountEnough(ItemId.Gold,_shareNeedKr))
        {
            ShareInfo(objs);
        }
    }

    protected virtual void ShareInfo(object[] objs)
    { }
}

public class ShareShipInfo : InfoForShare
{
    public ShareShipInfo()
        : base()
    {
        // count is a snapshot taken at construction. The reply updates the stored daily count, not
        // this field, so only a new instance from CreatShareInfo sees the new value.
        count = Uinfo.Instance.DailyAction.Info.share_ship_count;
        max_count = 3;
        _shareInfo = Lang.Get("战舰信息");
    }
    protected override void ShareInfo(object[] objs)
    {
        // The reply's count replaces the stored daily count, and its gold is subtracted from the
        // player's gold.
        Rpc.Send<P_MsgShareCount>("shareShip", Json.ToJsonString(objs), (data) =>
        {
            MessageManager.Show(Lang.Get("分享成功"));
            Uinfo.Instance.DailyAction.Info.share_ship_count = data.count;
            Uinfo.Instance.Player.AddGold(-data.gold);
        });
    }
}

public class ShareScoutMailInfo : InfoForShare
{
    public ShareScoutMailInfo()
        : base()
    {
        count = Uinfo.Instance.DailyAction.Info.share_spy_count;
        max_count = 3;
        _shareInfo = Lang.Get("侦察信息");
    }
    protected override void ShareInfo(object[] objs)
    {
        Rpc.Send<P_MsgShareCount>("shareSpyMail", Json.ToJsonString(objs), (data) =>
        {
            MessageManager.Show(Lang.Get("分享成功"));
            Uinfo.Instance.DailyAction.Info.share_spy_count = data.count;
            Uinfo.Instance.Player.AddGold(-data.gold);
        });
    }
}

public class ShareBattleMailInfo : InfoForShare
{
    public ShareBattleMailInfo()
        : base()
    {
        count = Uinfo.Instance.DailyAction.Info.share_battle_log_count;
        max_count = 3;
        _shareInfo = Lang.Get("战斗信息");
    }
    protected override void ShareInfo(object[] objs)
    {
        Rpc.Send<P_MsgShareCount>("shareBattleLog", Json.ToJsonString(objs), (data) =>
        {
            MessageManager.Show(Lang.Get("分享成功"));
            Uinfo.Instance.DailyAction.Info.share_battle_log_count = data.count;
            Uinfo.Instance.Player.AddGold(-data.gold);
        });
    }
}

public class ShareStarDestroyerMailInfo : InfoForShare
{
    public ShareStarDestroyerMailInfo()
        : base()
    {
        // Reads and writes the same daily counter as battle-log sharing, so the two types share
        // one daily allowance.
        count = Uinfo.Instance.DailyAction.Info.share_battle_log_count;
        max_count = 3;
        _shareInfo = Lang.Get("战斗信息");
    }
    protected override void ShareInfo(object[] objs)
    {
        Rpc.Send<P_MsgShareCount>("shareStarLog", Json.ToJsonString(objs), (data) =>
        {
            MessageManager.Show(Lang.Get("分享成功"));
            Uinfo.Instance.DailyAction.Info.share_battle_log_count = data.count;
            Uinfo.Instance.Player.AddGold(-data.gold);
        });
    }
}

public class ShareOneFleetInfo : InfoForShare
{
    public ShareOneFleetInfo()
        : base()
    {
        // These values route fleet sharing to the plain prompt and the direct send, so it has no
        // daily limit or crystal cost here.
        count = -1;
        max_count = 0;
        _shareInfo = Lang.Get("舰队信息");
    }
    protected override void ShareInfo(object[] objs)
    {
        Rpc.Send<int>("shareShipTeam", Json.ToJsonString(objs), (data) =>
            {
				//data：过期时间，用来存储阵容信息到界面上
                data += 30;
                // Thirty is added to the server value before it is stored. The flag is created on
                // the first share and overwritten after that, and then ShareFleetSuccess listeners
                // are notified.
                if (!Singleton<PlayerFlagsInfo>.Instance.IsExist("ShareFleetDeadLine"))
                {
                    Singleton<PlayerFlagsInfo>.Instance.AddKey("ShareFleetDeadLine", data.ToString(), null);
                }
                else
                {
                    Singleton<PlayerFlagsInfo>.Instance.SetFlagValue("ShareFleetDeadLine", data.ToString(), null);
                }
                EventCenter.Instance.ShareFleetSuccess.Broadcast();
                MessageManager.Show(Lang.Get("分享成功"));
            });

    }
}
#region

/// <summary>
/// Reply shape for the four counted share types.
/// </summary>
class P_MsgShareCount
{
    public int gold { get; set; }
    public int count { get; set; }
}
#endregion
