/*
 * Handles pirate links carried in mail: RefreshAndJumpTo checks the mail found by mid, then asks
 * the server for the pirate's castle and moves the world view there. GetRewardPirateName maps a
 * land type to a localized label.
 */
using System;

public class RewardPirateInfo : Singleton<RewardPirateInfo>
{
    /// <summary>
    /// 尝试让海盗出现在玩家面前，并且跳转
    /// </summary>
    /// <param name="mid"></param>
    /// <param name="callBack"></param>
    public void RefreshAndJumpTo(int mid, Action callBack = null)
    {
        // A missing mail or an already claimed prize shows a message and sends no request.
        var info = Singleton<MailInfo>.Instance.FindMailByMid(mid);
        if (info == null)
        {
            MessageManager.Show(Lang.Get("链接已失效"));
            return;
        }
        if (info.HasGottenPrize())
        {
            MessageManager.Show(Lang.Get("该海盗已完成追击"));
            return;
        }
        Rpc.SendWithTouchBlocking<P_ClickURL>("clickRewardPirateLink", Json.ToJsonString(mid), (data) =>
        {
            // The reward is stored on the mail entry, and the castle id is removed from the world
            // controller before EnterWorld is called with it.
            info.reward = data.reward;
            WorldConfig.WorldController.RemovePlanetId(data.castle_id);
            WorldConfig.WorldController.EnterWorld(true, data.castle_id);
            callBack?.Invoke();
        });
    }

    public string GetRewardPirateName(int landType)
    {
        // Only four pirate planet types have names; any other land type throws.
        switch (PlanetTypeID.GetPlanetType(landType))
        {
            case PlanetType.CargoPirate:
                return Lang.Get("货运海盗");
            case PlanetType.StrangePowerPirate:
                return Lang.Get("异能海盗");
            case PlanetType.JumpPirate:
                return Lang.Get("跃迁海盗");
            case PlanetType.WanderPirate:
                return Lang.Get("游弋海盗");

            default:
                throw new Exception($"error land_type{landType} please check");

        }
    }

}

public class P_ClickURL
{
    public int castle_id;
    public string reward;
}
