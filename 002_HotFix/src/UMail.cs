/*
 * Mail records and attachment replies with lazily computed display text. After deserialization,
 * P_Mail.OnToObject translates the params of certain mail types. Its title, description and
 * spy-report properties then derive and cache their values from mtype and params through Cfg.Mail,
 * GameText and Lang. P_MailReward's postprocess pushes received ships, equipment and radars into
 * Uinfo.Instance.Temp. P_StarDestroyerMail resolves ship owners by uid through related_user.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

/// <summary>
/// 邮件结构
/// </summary>
[Serializable]
public class P_Mail : IProtocolPostprocess
{
    /// <summary>
    /// 邮件唯一主键
    /// </summary>
    public int sid;

    public int mtype;
    /// <summary>
    /// 邮件附件
    /// </summary>
    public string reward;
    public int isread;
    public int mid;
    public int is_lock;
    public string @params;
    public long ts;
    public long keep_ts;
    public int isget;
    public string battle_get;
    public string battle_lost;
    public int reply_mid;
    public int from_uid;
    public string cost;
    public int send_type;
    public string battle_rating;

    public P_MailDetail MailDetail { get; set; }

    /// <summary>
    /// Private wrapper whose setter translates, so the assignment in InDesc stores translated text
    /// in _in_desc.
    /// </summary>
    private string in_desc
    {
        get { return _in_desc; }
        set { _in_desc = Lang.TranslateJsonString(value); }
    }

    public bool IsInReward(int itemId)
    {
        if (string.IsNullOrEmpty(reward))
            return false;

        // The parsed reward list is cached on the first call, so later changes to reward are not
        // seen here.
        if (rewardItems == null)
            rewardItems = GlobalUtils.ParseItem(reward);

        for (int i = 0; i < rewardItems.Length; i++)
        {
            var item = rewardItems[i];
            if (item.id == itemId) return true;
        }
        return false;
    }

    public bool HaveReward()
    {
        return !string.IsNullOrEmpty(reward);
    }

    public bool NeedCost()
    {
        return !string.IsNullOrEmpty(cost);
    }

    private P_SpyMail spy_mail;
    public P_SpyMail spyMail
    {
        get
        {
            // Only type 171 carries a spy report in params, which is parsed once and cached. Any
            // other type throws, so check mtype before reading spyMail.
            if (mtype == 171)
            {
               if(spy_mail == null)
               spy_mail = LitJson.JsonMapper.ToObject<P_SpyMail>(@params);
                return spy_mail;
            }
            throw new Exception("can't get spymail mtype=" + mtype);
        }
    }

    private string out_title;
    public string OutTitle
    {
        get
        {
            // The cache only counts a non-empty value, so a null or empty config result is fetched
            // again on every read.
            if (string.IsNullOrEmpty(out_title))
            {
                out_title = Cfg.Mail.GetMailOutTitle(mtype, @params);
            }
            return out_title;
        }
    }

    private string out_desc;
    public string OutDesc
    {
        get
        {
            if (string.IsNullOrEmpty(out_desc))
            {
                // Type 171 builds its description from the spy report's enemy name and base type
                // instead of the mail config.
                if (mtype == 171)
                {
                    string baseName = GameText.GetBaseName(spyMail.enemy_info.base_type);
                    out_desc = string.Format(Lang.Get("侦察目标{0}的{1}"), spyMail.enemy_info.uname, baseName);
                }
                else
                    out_desc = Cfg.Mail.GetMailOutDesc(mtype, @params);
            }
            return out_desc;
        }
    }

    private string in_title;
    public string InTitle
    {
        get
        {
            if (string.IsNullOrEmpty(in_title))
            {
                in_title = Cfg.Mail.GetMailInTitle(mtype, @params);
            }
            return in_title;
        }
    }

    private string _in_desc;
    public string InDesc
    {
        get
        {
            // Goes through the private in_desc property, so the fetched text passes through its
            // translating setter before it is cached.
            if (string.IsNullOrEmpty(in_desc))
            {
                in_desc = Cfg.Mail.GetMailInDesc(mtype, @params);
            }
            return in_desc;
        }
    }

    public bool CanGetPrize()
    {
        // Claimable means isget is 0 and a reward exists. HasGottenPrize needs isget 1, so any
        // other isget value satisfies neither.
        return isget == 0 && !string.IsNullOrEmpty(reward);
    }

    public bool HasGottenPrize()
    {
        return isget == 1 && !string.IsNullOrEmpty(reward);
    }

    private P_Item[] rewardItems;
    public int MailClass
    {
        get
        {
            // Not cached; each read asks Cfg.Mail.
            return Cfg.Mail.SysOrNormal(mtype);
        }
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        // Only public fields are listed, static ones included; properties such as MailDetail and
        // the private caches are left out.
        FieldInfo[] fields = this.GetType().GetFields(BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public);
        for (int i = 0; i < fields.Length; i++)
        {
            sb.Append("[" + fields[i].Name + ":" + fields[i].GetValue(this) + "]");
        }
        return sb.ToString();
    }

    public void OnToObject()
    {
        // Type 171 params are JSON read by spyMail, and they are left untranslated.
        if (mtype == 171)
            return;
        if (mtype == 110 || mtype == 120 || mtype == 130 || mtype == 140 || mtype == 180)
        {
            // Params may hold several '&'-separated segments. Each one is translated on its own
            // and then rejoined, so "a&b" becomes the translation of a, then "&", then the
            // translation of b. Params with no '&' are translated whole.
            var parts = @params.Split('&');
            if (parts.Length == 1)
                @params = Lang.TranslateJsonString(@params);
            else
            {
                for (int i = 0, idLen = parts.Length; i < idLen; i++)
                    parts[i] = Lang.TranslateJsonString(parts[i]);
                @params = parts[0];
                for (int i = 1, idLen = parts.Length; i < idLen; i++)
                    @params += "&" + parts[i];
            }
        }
    }

    //是否与 每日掠夺增益发送奖励 相关
    public bool IsRelevantToRewardPirate()
    {
        return mtype == 651 || mtype == 654;
    }
}

/// <summary>
/// 邮件提取附件信息
/// </summary>
[Serializable]
public class P_MailReward : IProtocolPostprocess
{
    /// <summary>
    /// 领取的舰船
    /// </summary>
    public P_ShipInfo[] get_ships;
    /// <summary>
    /// 领取的雷达
    /// </summary>
    public P_RadarInfo[] get_radars;
    /// <summary>
    /// 领取的装备
    /// </summary>
    public P_ShipEquip[] get_equips;
    /// <summary>
    /// 领取的物品
    /// </summary>
    public string get_items;
    public string cost_item;

    public int mid;

    public long keep_ts;

    public void OnToObject()
    {
        // Each attachment list is skipped when it is absent or when Uinfo.Instance is null, and
        // entries that report IsEmpty are not pushed.
        if (get_ships != null && Uinfo.Instance != null)
        {
            for (int i = 0; i < get_ships.Length; i++)
            {
                P_ShipInfo info = get_ships[i];
                if (!info.IsEmpty())
                {
                    Uinfo.Instance.Temp.PushShipInfo(info);
                }
            }
        }

        if (get_equips != null && Uinfo.Instance != null)
        {
            for (int i = 0; i < get_equips.Length; i++)
            {
                P_ShipEquip info = get_equips[i];
                if (!info.IsEmpty())
                {
                    Uinfo.Instance.Temp.PushEquipInfo(info);
                }
            }
        }

        if (get_radars != null && Uinfo.Instance != null)
        {
            for (int i = 0; i < get_radars.Length; i++)
            {
                P_RadarInfo info = get_radars[i];
                if (!info.IsEmpty())
                {
                    Uinfo.Instance.Temp.PushRadarInfo(info);
                }
            }
        }
    }
}

public class P_StarDestroyerMail
{
    public long ts;

    public int mtype;
    public string mail_params;
    public int all_lost_soldier;

    public P_SideInfo def;
    public P_SideInfo atk;
    public List<P_StarDestroyerMailItem> ship_info;
    public Dictionary<string, string> related_user;

    public string GetShipOwnerNameByUid(int uid)
    {
        // related_user is keyed by the uid's decimal text, and an unknown uid throws rather than
        // returning null.
        if (!related_user.ContainsKey(uid.ToString()))
            throw new Exception("find no uid name in related_user +uid=" + uid);
        return related_user[uid.ToString()];
    }
}

public class P_StarDestroyerMailItem
{
    public int uid;
    public int ship_id;
    public int ship_lv;
    public int qua;
    public int battle_ship_type;
}

public class P_SideInfo
{
    public string name;
    public int photo;
    public int castle_id;
    public int state;
}
