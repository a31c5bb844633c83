/*
 * Holds the two talent robot records, resource (talent 1) and tech (talent 2), and keeps them
 * updated from the server: a full refresh at server hour 0, plus single records from open and
 * charge replies. Every update goes through SetTalentInfo, which replaces the matching slot and
 * broadcasts RobotChange. GetTalentBuff and TalentLv turn the stored points and the robot's config
 * row into a buff value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 天赋返回数据
/// </summary>
public class P_TalentResult
{
    public P_TalentInfo talent_info;
}

/// <summary>
/// 天赋充能数据
/// </summary>
public class P_TalentCharge
{
    public P_TalentInfo talent_info;
    public int get_point;
    public string cost_item;
}

public class TalentInfo : Singleton<TalentInfo>
{
    public override void Begin()
    {
        EventCenter.Instance.ServerRefreshHour.AddListener((hour) =>
        {
            if (hour == 0)
            {
                RefreshInfo(null);
            }
        });
    }

    public void RefreshInfo(Action callback)
    {
        Rpc.SendWithTouchBlocking<List<P_TalentInfo>>("getUserTalentInfo", null, res =>
        {
            var list = res;
            for (int i = 0; i < list.Count; i++)
            {
                SetTalentInfo(list[i]);
            }
            if (callback != null) callback();
        });
    }

    public void OpenTalent(int talentType, int isFirst, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_TalentResult>("openTalent", Json.ToJsonString(talentType, isFirst), res =>
        {
            SetTalentInfo(res.talent_info);
            if (callback != null) callback();
        });
    }

    /// <summary>
    /// 充能
    /// </summary>
    /// <param name="talentType"></param>
    /// <param name="callback"></param>
    public void ChargeTalent(int talentType, Action callback)
    {
        // Type 1 uses item 10036 and any other type uses 10037. If none is held, buyId falls back
        // to 10, which takes the confirm branch with the fixed values 100 and 10. For example,
        // type 2 with zero of item 10037 sends buyId 10.
        int buyId = 0;
        if (talentType == 1)
        {
            buyId = 10036;
        }
        else
        {
            buyId = 10037;
        }
        
        if (Singleton<BagInfo>.Instance.GetItemCount(buyId) <= 0)
        {
            buyId = 10;
        }

        if (buyId == 10)
        {
            var alt = Alert.YesNo(Lang.Get("是否消耗{0}氪晶填充{1}点能量？", 100, 10));
            alt.SetYesCallback(() =>
            {
                // Re-checks the held amount of item 10 when the player confirms; if it is short,
                // the dialog closes and no request is sent.
                if (!ItemHelper.IsCountEnoughWithFalseHandle(10, 100, null))
                {
                    alt.Close();
                    return;
                }

                Rpc.SendWithTouchBlocking<P_TalentCharge>("chargeTalent", Json.ToJsonString(talentType, buyId), data =>
                {
                    SetTalentInfo(data.talent_info);
                    MessageManager.Show(Lang.Get("机器人已提升{0}点能量"), data.get_point);
                    // Applies the reply's cost_item to the bag locally.
                    Uinfo.Instance.AddItem(data.cost_item, false, false);
                    if (callback != null) callback();
                });

                alt.Close();
            });
        }
        else
        {
            var alt = Alert.YesNo(Lang.Get("是否消耗{0}x1填充{1}点能量？", Cfg.Item.GetItemName(buyId), 20));
            alt.SetYesCallback(() =>
            {
                Rpc.SendWithTouchBlocking<P_TalentCharge>("chargeTalent", Json.ToJsonString(talentType, buyId), data =>
                {
                    SetTalentInfo(data.talent_info);
                    MessageManager.Show(Lang.Get("机器人已提升{0}点能量"), data.get_point);
                    Uinfo.Instance.AddItem(data.cost_item, false, false);
                    if (callback != null) callback();
                });
                alt.Close();
            });
        }
    }

    /// <summary>
    /// 天赋信息
    /// </summary>
    private P_TalentInfo _resInfo = new P_TalentInfo() { talent = 1 };
    /// <summary>
    /// Both slots start with only talent set and id 0, so GetTalentBuff returns 0 until the server
    /// fills them.
    /// </summary>
    private P_TalentInfo _techInfo = new P_TalentInfo() { talent = 2 };
    public P_TalentInfo GetTanlentInfo(BuffBotType type)
    {
        switch (type)
        {
            case BuffBotType.ResRobot:
                return _resInfo;
            case BuffBotType.TechRobot:
                return _techInfo;
        }
        return null;
    }

    public void SetTalentInfo(P_TalentInfo newInfo)
    {
        // Any talent value other than 1 replaces the tech slot, and the whole object is replaced
        // rather than copied into.
        if (newInfo.talent == 1)
        {
            _resInfo = newInfo;
        }
        else
        {
            _techInfo = newInfo;
        }
        EventCenter.Instance.RobotChange.Broadcast();
    }

    /// <summary>
    /// 是否有更高等级的天赋机器人
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool HasFreeOrBetterBuffBot(BuffBotType type)
    {        
        var info = GetTanlentInfo(type);
        // True when the config level of the current robot id is below the level of the best robot
        // for that type.
        var data = Cfg.Talent.GetData(info.id);
        var cfg = Cfg.Talent.GetBestRobInfo(type);
        if (data.level < cfg.level)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 是否可以加速
    /// </summary>
    /// <param name="produceItem"></param>
    /// <returns></returns>
    public bool CanTechTalentSpeedUp(P_ProduceItem produceItem)
    {       
        // Compares the tech robot's buff value directly with the item's left_time.
        return GetTalentBuff(BuffBotType.TechRobot) >= produceItem.left_time;
    }

    /// <summary>
    /// 获取机器人buff值
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int GetTalentBuff(BuffBotType type)
    {
        P_TalentInfo info = GetTanlentInfo(type);
        if (info == null || info.id == 0)
        {
            return 0;
        }
        var data = Cfg.Talent.GetData(info.id);
        // Points at or above the config's power_num give the full level bonus, fewer but positive
        // points give one upgrade_buff step, and no points give the base buff. For example, with
        // buff 10, upgrade_buff 2 and power_num 30, 35 points give 10 + 2*4 = 18 and 23 points
        // give 12.
        if (info.point - data.power_num >= 0)
        {
            return data.buff + data.upgrade_buff * TalentLv(type);
        }
        else if (info.point > 0)
        {
            return data.buff + data.upgrade_buff;
        }
        return data.buff;
    }

    /// <summary>
    /// 积累增加buff的的等级  
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int TalentLv(BuffBotType type)
    {
        P_TalentInfo info = GetTanlentInfo(type);
        if (info == null)
        {
            return 0;
        }
        if (info.point == 0) return 0;
        // Rounds points up to whole tens and caps the result at 5: 23 gives 3, 20 gives 2, and 60
        // gives 5.
        int lv = (info.point % 10 == 0) ? (info.point / 10) : (info.point / 10 + 1);
        return Mathf.Min(5, lv);
    }
}
