/*
 * Builds payloads for the platform SDK from the current session and player state: a payment
 * record, a role record for an existing player, a role record for a newly named player, and a
 * customer-service parameter set. Each method reads User, the player info and the server clock at
 * call time, so the player info must already be loaded. role_vip is sent as 0 in every record that
 * has it.
 */
using UnityEngine;


public static class SdkHelper
{
    /// <summary>
    /// price goes into order_money unchanged, buyCount defaults to 1, and the order and product ids
    /// are copied as given.
    /// </summary>
    public static P_PaymentSendData CreatePayData(string orderId, string prodectId, string productName, float price, int buyCount = 1)
    {
        var sendData = new P_PaymentSendData()
        {
            order_id = orderId,
            product_id = prodectId,
            product_name = productName,
            order_money = price,
            product_count = buyCount,
            role_id = User.Uid,
            role_create_ts = User.role_create_ts,
            role_gold = Uinfo.Instance.Player.Info.ugold,
            role_level = Uinfo.Instance.Player.Info.ulevel,
            role_name = Uinfo.Instance.Player.Info.uname,
            role_vip = 0,
            server_id = User.BattleServer.index,
            server_name = User.BattleServer.name,
            server_time = TimeManager.ServerTimestamp,
            login_id = User.login_id,
            login_serssion = User.login_session,
            login_account = User.login_account
        };

        return sendData;
    }

    public static P_DTData CreatePlayerInfo()
    {
        var roleData = new P_DTData()
        {
            role_id = User.Uid,
            role_create_ts = User.role_create_ts,
            role_gold = Uinfo.Instance.Player.Info.ugold,
            role_level = Uinfo.Instance.Player.Info.ulevel,
            role_name = Uinfo.Instance.Player.Info.uname,
            role_vip = 0,
            server_id = User.BattleServer.index,
            server_name = User.BattleServer.name,
            server_time = TimeManager.ServerTimestamp,
            login_id = User.login_id,
            login_serssion = User.login_session,
            login_account = User.login_account
        };
        return roleData;
    }

    /// <summary>
    /// Gold is fixed at 0, level at 1, and the name comes from the argument instead of the player
    /// info.
    /// </summary>
    public static P_DTData CreateNewPlayerInfo(string name)
    {
        var roleData = new P_DTData()
        {
            role_id = User.Uid,
            role_create_ts = User.role_create_ts,
            role_gold = 0,
            role_level = 1,
            role_name = name,
            role_vip = 0,
            server_id = User.BattleServer.index,
            server_name = User.BattleServer.name,
            server_time = TimeManager.ServerTimestamp,
            login_id = User.login_id,
            login_serssion = User.login_session,
            login_account = User.login_account
        };
        return roleData;
    }


    /// <summary>
    /// Unlike the other builders, this one sends numbers as strings and tolerates a null
    /// BattleServer by sending an empty server id and name. totalFee defaults to the string "0".
    /// </summary>
    public static P_ServiceParams CreateCustomServiceData(string totalFee ="0")
    {
        var serviceParams = new P_ServiceParams()
        {
            uid = User.Uid.ToString(),
            uname = Uinfo.Instance.Player.Info.uname,
            sid = User.BattleServer != null ? User.BattleServer.index : "",
            ulv = Uinfo.Instance.Player.Info.ulevel.ToString(),
            ustate = "0",
            uversion = VersionManager.GetVersion(),
            uvip = Uinfo.Instance.Player.Info.vip.ToString(),
            upayfee = totalFee,
            uphoto = Uinfo.Instance.Player.Info.uphoto.ToString(),
            uos = PlatformSdk.GetInstance().GetPlatformOSType(),
            sname = User.BattleServer != null ? User.BattleServer.name : "",
            glang = LangManager.GetLangAndArea(),
            account = User.login_account
        };
        return serviceParams;
    }
}
