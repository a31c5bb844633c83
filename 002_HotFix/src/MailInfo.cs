/*
 * Caches the player's mailbox, the mail list in Info and the counters in MetaInfo, and keeps both
 * in step with server replies and pushes. Refresh loads the counters and the full list side by
 * side. Each later action (read, lock, delete, claim rewards) sends one Rpc, edits the cached mail
 * and counters on success, and then broadcasts an EventCenter event for the UI. Most methods find
 * mails through FindMailByMid, which throws for an absent mid unless canBeNull is set, so Refresh
 * must finish before them. Lock counts, translations and mail details are cached so repeat
 * requests skip work or the server.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

[System.Serializable]
public class MailInfo : Singleton<MailInfo>
{
    /// <summary>
    /// -1 means not yet counted; GetLockMailCount recounts from Info, and Lock and UnLock adjust
    /// the cached value by one.
    /// </summary>
    private int _lockedMailCount = -1;
    /// <summary>
    /// Translations keyed by the id in the server reply. The dictionary is created in Begin, so
    /// TranslateOneMail needs Begin to have run.
    /// </summary>
    private Dictionary<int, P_TransMsg> TransMsgs;
    /// <summary>
    /// 邮箱里最多邮件数量，这里是提示上限，达到该数值需要及时清理，否则得不到新奖励。
    /// </summary>
    public const int MailCountLimit = 60;
    /// <summary>
    /// 邮箱内邮件达到该值时开始给予警告红点提示。
    /// </summary>
    public const int MailWarnCount = 60;
    /// <summary>
    /// 邮箱里最多可锁定邮件数量，该数量需要与服务器保持一致，不然无法锁定时起不到通知效果。
    /// </summary>
    public const int MailLockCountLimit = 20;

    public List<P_Mail> Info { get; private set; }
    public P_MailMeta MetaInfo { get; private set; }
    /// <summary>
    /// Reused buffer returned by GetMailCanGetReward; the next call overwrites what an earlier
    /// caller holds.
    /// </summary>
    private List<P_Mail> mailsCanGetReward = new List<P_Mail>();
    /// <summary>
    /// Reused by ToSidMidFormate, which resets its length before each build.
    /// </summary>
    private StringBuilder sidMidBuilder = new StringBuilder(50);

    public override void Begin()
    {
        TransMsgs = new Dictionary<int, P_TransMsg>(4);
        EventCenter.Instance.AddPushListener(2013, delegate(int opcode, string jsonString)
            {
                // Push 2013 carries one new mail as JSON. Nothing changes until Refresh has loaded
                // Info.
                var info = LitJson.JsonMapper.ToObject<P_Mail>(jsonString);
                info.OnToObject();
                if (null != Info)
                {
                    // A mid already in the list throws, so a repeated push cannot add a duplicate.
                    for (int i = Info.Count, j = 0; j < i; ++j)
                        if (Info[j].mid == info.mid)
                            throw new System.Exception("The new mail has existed! mid = " + info.mid);
                    // MailClass 1 raises the system unread count; any other class raises the
                    // report count.
                    if (info.MailClass == 1)
                        ++MetaInfo.sys_unread;
                    else
                        ++MetaInfo.report_unread;
                    ++MetaInfo.allmailtotal;
                    // Inserted at index 0, so the newest mail comes first.
                    Info.Insert(0, info);
                    EventCenter.Instance.NewMail.Broadcast(info);
                }
            }
        );
        EventCenter.Instance.LockMail.AddListener(delegate(int mid)
            {
                int acount = GetLockMailCount();
                // Shows how many more mails may be locked: with 5 locked it reads 15/20.
                MessageManager.Show(Lang.Get("设置成功 剩余可设置 {0}/{1}封"), MailLockCountLimit - acount, MailLockCountLimit);
            }
        );
        //邮箱免奖励返还回调
        EventCenter.Instance.AddPushListener(2625, delegate (int opCode, string mid)
        {
            // The push payload is the mid as text; an uncached mid throws, since canBeNull is
            // false.
            FindMailByMid(int.Parse(mid), false).isget = 1;
        });
    }

    /// <summary>
    /// Gets the user mail info then gets all mails, calls the callback if both are finished.
    /// </summary>
    public void Refresh(System.Action callback)
    {
        // Counts the finished replies; whichever reply arrives second runs the callback.
        int bothLoaded = 0;
        Rpc.SendWithTouchBlocking<P_MailMeta>("getUserMailInfo", null, delegate(P_MailMeta data)
            {
                MetaInfo = data;
                // A null reply is replaced by an empty P_MailMeta, so later counter edits have an
                // object to write to.
                if (MetaInfo == null) MetaInfo = new P_MailMeta();
                // Whichever reply finds both present sets allmailtotal to the list length, so the
                // list count wins over the server counter.
                if (bothLoaded > 0 && null != Info) MetaInfo.allmailtotal = Info.Count;
                if (++bothLoaded >= 2) if (null != callback) callback();
            }
        );
        Rpc.SendWithTouchBlocking<List<P_Mail>>("getAllMails", null, delegate(List<P_Mail> data)
            {
                Info = data;
                // Resetting to -1 and then calling GetLockMailCount recounts locks from the new
                // list.
                _lockedMailCount = -1;
                GetLockMailCount();
                if (null != MetaInfo) MetaInfo.allmailtotal = data.Count;
                if (++bothLoaded >= 2) if (null != callback) callback();
            }
        );
    }

    /// <summary>
    /// Gets the next batch of mails
    /// </summary>
    public void RefreshNext(System.Action callback)
    {
        int start = 0;
        int len = 0;
        Rpc.SendWithTouchBlocking<List<P_Mail>>("getMailsByStartEnd", Json.ToJsonString(start, len), (List<P_Mail> data) =>
        {
            // Replaces Info with the reply; MetaInfo and the lock count are left as they were.
            Info = data;
            if (null != callback)
            {
                callback();
            }
        });
    }

    public void SetRead(int mid, int sid)
    {
        // FindMailByMid throws for an unknown mid before any request is sent.
        P_Mail info = FindMailByMid(mid);
        if (null == info) throw new System.Exception("Can't find the mail to set read, mid = " + mid);
        Rpc.SendWithTouchBlocking<P_ReadMail>("readMail", Json.ToJsonString(mid, sid),
            delegate(P_ReadMail data)
            {
                info.isread = 1;
                info.keep_ts = data.keep_ts;
                // Cfg.Mail.SysOrNormal decides which counter goes down: 1 is system, anything else
                // is report.
                if (Cfg.Mail.SysOrNormal(info.mtype) == 1)
                    --MetaInfo.sys_unread;
                else
                    --MetaInfo.report_unread;
                EventCenter.Instance.NewMailRead.Broadcast(mid);
            }
        );
    }

    public P_Mail FindMailByMid(int mid, bool canBeNull = false)
    {
        for (int i = 0, imax = Info.Count; i < imax; ++i)
            if (Info[i].mid == mid)
                return Info[i];
        if (canBeNull)
            return null;
        throw new System.Exception("Find no mail mid =" + mid);
    }

    public void GetMailDetailWithBroadcast(int mid)
    {
        // A cached detail is broadcast without a request. Otherwise it is fetched with message id
        // 0 through Rpc.Send rather than the touch-blocking call, and then stored on the mail.
        var mail = FindMailByMid(mid);
        if (mail != null && mail.MailDetail != null)
        {
            EventCenter.Instance.GetMailDetail.Broadcast(mid, mail.MailDetail);
            return;
        }
        Rpc.Send<P_MailDetail>("getMailDetail", Json.ToJsonString(mid, 0), (P_MailDetail mailDetail) =>
        {
            if (mail != null)
            {
                mail.MailDetail = mailDetail;
            }
            EventCenter.Instance.GetMailDetail.Broadcast(mid, mailDetail);
        }, null, true, false, 0);
    }

    public void GetMailDetail(int mid, int msgId, System.Action<P_MailDetail> callBack)
    {
        // Unlike GetMailDetailWithBroadcast, an unknown mid is allowed here: the detail is fetched
        // and passed on, but not cached.
        var mail = FindMailByMid(mid, true);
        if (mail != null && mail.MailDetail != null)
        {
            if (callBack != null)
            {
                callBack(mail.MailDetail);
            }
            return;
        }
        Rpc.Send<P_MailDetail>("getMailDetail", Json.ToJsonString(mid, msgId), (P_MailDetail mailDetail) =>
        {
            if (mail != null)
            {
                mail.MailDetail = mailDetail;
            }
            if (callBack != null)
            {
                callBack(mailDetail);
            }
        }, null, true, false, 0);
    }

    public void GetPrivateMail(int mid)
    {
        Rpc.SendWithTouchBlocking<P_PrivateMailDetial>("getPrivateMailDetail", Json.ToJsonString(mid),
            delegate(P_PrivateMailDetial data)
            {
                EventCenter.Instance.GetPrivateMailDetail.Broadcast(mid, data);
            });
    }

    public void GetStarDestroyerMail(int mid, int msgId, System.Action<P_StarDestroyerMail> callback)
    {
        Rpc.SendWithTouchBlocking<P_StarDestroyerMail>("getStarMailDetail", Json.ToJsonString(mid, msgId), (data) =>
        {
            callback(data);
        });
    }

    public void GetSpyMailInfo(int mid, int msgId, System.Action<P_SpyMail> callback)
    {
        Rpc.SendWithTouchBlocking<string>("getShareSpyMailInfo", Json.ToJsonString(mid, msgId), (data) =>
        {
            // The reply arrives as a JSON string and is parsed here before the callback gets it.
            callback(LitJson.JsonMapper.ToObject<P_SpyMail>(data));
        });
    }

    /// <summary>
    /// 翻译 邮箱
    /// </summary>
    /// <param name="mid"></param>
    /// <param name="langCode"></param>
    public void TranslateOneMail(int mid, string langCode)
    {
        // A cached translation is broadcast at once without a request.
        if (TransMsgs.ContainsKey(mid))
        {
            EventCenter.Instance.TranslateUserMail.Broadcast(mid, TransMsgs[mid]);
            return;
        }
        Rpc.Send<P_TransMsg>("translateUserMail", Json.ToJsonString(mid, langCode),
            delegate (P_TransMsg data)
            {
                // Stored under the id in the reply; a second reply for the same id keeps the first
                // one.
                if (!TransMsgs.ContainsKey(data.id))
                    TransMsgs.Add(data.id, data);
                EventCenter.Instance.TranslateUserMail.Broadcast(mid, data);
            },
            delegate (string errorMsg)
            {
                // On failure the error is shown and null is broadcast, so listeners get a result
                // either way.
                Alert.Ok(errorMsg);
                EventCenter.Instance.TranslateUserMail.Broadcast(mid, null);
            },
            false, false, 0
            );
    }

    /// <summary>
    /// 给当前邮件加上标签
    /// </summary>
    /// <param name="mid"></param>
    /// <param name="sid"></param>
    public void Lock(int mid, int sid)
    {
        Rpc.SendWithTouchBlocking<P_None>("lockMail", Json.ToJsonString(mid, sid), delegate(P_None data)
            {
                // The cached lock count changes by one rather than being recounted.
                FindMailByMid(mid).is_lock = 1;
                _lockedMailCount++;
                EventCenter.Instance.LockMail.Broadcast(mid);
            }
        );
    }

    /// <summary>
    /// 给当前邮件取消的标签
    /// </summary>
    /// <param name="mid"></param>
    /// <param name="sid"></param>
    public void UnLock(int mid, int sid, System.Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_None>("unlockMail", Json.ToJsonString(mid, sid), delegate(P_None data)
        {
            FindMailByMid(mid).is_lock = 0;
            _lockedMailCount--;
            EventCenter.Instance.UnlockMail.Broadcast(mid);
            if (null != callback)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    /// <param name="mid"></param>
    /// <param name="sid"></param>
    /// <param name="mtype"></param>
    /// <param name="cost"></param>
    public void GainPrize(int mid, int sid, int mtype, string cost)
    {
        Rpc.SendWithTouchBlocking<P_MailReward>("getMailReward", Json.ToJsonString(mid, sid, mtype, cost), delegate (P_MailReward data)
        {
            // The gained items are applied, then any cost string, then the notices are shown;
            // last, the mail is marked claimed with the server's keep_ts.
            Uinfo.Instance.AddItem(data.get_items, true, false);
            if (!string.IsNullOrEmpty(data.cost_item))
            {
                Uinfo.Instance.AddItem(data.cost_item, false, false);
            }
            ShowMesgNotice(data);
            P_Mail mail = this.FindMailByMid(mid);
            mail.isget = 1;
            mail.keep_ts = data.keep_ts;
            EventCenter.Instance.MailPrizeGain.Broadcast(mid);
        });
    }

    private void ShowMesgNotice(P_MailReward data)
    {
        MessageManager.ShowRewards(data.get_items);
        P_Item[] items = GlobalUtils.ParseItem(data.cost_item);
        // For each cost item with id 40, also shows its name and the count now left in the bag.
        foreach (P_Item item in items)
            if (item.id == 40)
            {
                string name = Cfg.Item.GetItemName(40);
                MessageManager.Show(string.Format(Lang.Get("领取成功，{0}剩余{1}"), name, Singleton<BagInfo>.Instance.GetItemCount(40)));
            }
    }

    public void DeleteAll(int mailClass)
    {
        Rpc.SendWithTouchBlocking<P_None>("delAllMail", Json.ToJsonString(mailClass), delegate(P_None data)
            {
                int deleteCount = 0;
                // Walks backwards so that RemoveAt does not skip the next mail.
                for (int i = Info.Count - 1; i > -1; --i)
                {
                    P_Mail info = Info[i];
                    // Only read, unlocked mails of this class with no prize to claim are removed,
                    // and deleteCount reports how many.
                    if (info.isread != 0 && info.is_lock != 1 && !info.CanGetPrize() && Cfg.Mail.SysOrNormal(info.mtype) == mailClass)
                    {
                        Info.RemoveAt(i);
                        MetaInfo.total--;
                        MetaInfo.allmailtotal--;
                        ++deleteCount;
                    }
                }
                EventCenter.Instance.DelAllMail.Broadcast(mailClass, deleteCount);
            }
        );
    }

    /// <summary>
    /// 删除一个邮件
    /// </summary>
    /// <param name="info"></param>
    /// <param name="mailClass"></param>
    public void DeleteOne(P_Mail info, int mailClass)
    {
        int needCost = 0;
        // needCost is sent as 1 or 0, after mid and before sid.
        if (info.NeedCost())
            needCost = 1;
        Rpc.SendWithTouchBlocking<P_None>("delMail", Json.ToJsonString(info.mid, needCost, info.sid), delegate(P_None data)
            {
                Info.Remove(info);
                MetaInfo.total--;
                MetaInfo.allmailtotal--;
                EventCenter.Instance.MailDelete.Broadcast(mailClass);
                // Always shows the success text, with a count of 1.
                ShowMailDeleteTipMessage(1);
            }
        );
    }

    private void ShowMailDeleteTipMessage(int deleteCount)
    {
        // A count of 0 or less picks the failure text.
        MessageManager.Show(deleteCount > 0 ? Lang.Get("删除成功") : Lang.Get("删除失败"), deleteCount);
    }

    public void ReadAll(int mailClass)
    {
        Rpc.SendWithTouchBlocking<List<P_ReadMail>>("readAllMail", Json.ToJsonString(mailClass), delegate(List<P_ReadMail> data)
            {
                // Zeroes the counter for the class and marks every cached mail of that class read.
                if (mailClass == 1)
                    MetaInfo.sys_unread = 0;
                else
                    MetaInfo.report_unread = 0;
                for (int i = Info.Count, j = 0; j < i; ++j)
                {
                    P_Mail info = Info[j];
                    if (Cfg.Mail.SysOrNormal(info.mtype) == mailClass)
                        Info[j].isread = 1;
                }
                // keep_ts is updated only for replied mids still in the cache; others are skipped.
                for (int i = 0, imax = data.Count; i < imax; ++i)
                {
                    var readInfo = data[i];
                    var mail = FindMailByMid(readInfo.mid, true);
                    if (mail != null)
                    {
                        mail.keep_ts = readInfo.keep_ts;
                    }
                }
                EventCenter.Instance.ReadAllMail.Broadcast(mailClass);
            }
        );
    }

    /// <summary>
    /// 全部领取该类型邮件的奖励
    /// </summary>
    /// <param name="mailClass"></param>
    public void GetAllReward(int mailClass)
    {
        List<P_Mail> rewardMails = GetMailCanGetReward(mailClass);
        // Only mails that pass GetMailCanGetReward are sent, as "sid|mid" pairs joined by commas,
        // such as "3|10,3|11".
        string json = ToSidMidFormate(rewardMails);
        Rpc.SendWithTouchBlocking<List<P_MailReward>>("getAllMailReward", Json.ToJsonString(json, mailClass), delegate(List<P_MailReward> data)
            {
                // Rewards from all replies are merged into this pooled list for one summary, and
                // the list goes back to the pool after it is shown.
                List<P_Item> rewardItems = ListPool<P_Item>.Get();
                for (int i = 0; i < data.Count; ++i)
                {
                    P_MailReward reward = data[i];
                    if (!string.IsNullOrEmpty(reward.get_items))
                        Uinfo.Instance.AddItem(reward.get_items, true, false);
                    if (!string.IsNullOrEmpty(reward.cost_item))
                        Uinfo.Instance.AddItem(reward.cost_item, false, false);
                    AddToList(rewardItems, reward.get_items);
                    // Each replied mid must be cached, or FindMailByMid throws partway through the
                    // loop.
                    FindMailByMid(reward.mid).isget = 1;
                }
                MessageManager.ShowRewards(rewardItems);
                ListPool<P_Item>.Release(rewardItems);
                EventCenter.Instance.MailPrizeGainAll.Broadcast();
                // Marks the whole class read locally, the same as ReadAll but without updating
                // keep_ts.
                SetMailRead(mailClass);
            }
        );
    }

    /// <summary>
    /// 是否该邮件类型下未读邮件为0
    /// </summary>
    /// <param name="mailClass"></param>
    /// <returns></returns>
    public bool HasAllMailsRead(int mailClass)
    {
        // Only classes 1 and 2 are valid; any other class throws.
        if (mailClass == 1)
            return 0 == MetaInfo.sys_unread;
        else if (mailClass == 2)
            return 0 == MetaInfo.report_unread;
        throw new System.Exception("can't find mailclass=" + mailClass);
    }

    public int GetLockMailCount()
    {
        // A value of 0 or more is reused; only -1 triggers a full recount.
        if (_lockedMailCount >= 0)
            return _lockedMailCount;
        int count = 0;
        for (int i = 0, imax = Info.Count; i < imax; ++i)
        {
            if (Info[i].is_lock != 0)
                ++count;
        }
        _lockedMailCount = count;
        return count;
    }

    private List<P_Mail> GetMailCanGetReward(int mailClass, bool calculateCostMail = false)
    {
        // Keeps claimable mails of the class, skips mails needing a cost unless calculateCostMail
        // is set, and skips mails holding item 301 while SoldierInfo reports all full.
        mailsCanGetReward.Clear();
        for (var i = 0; i < Info.Count; ++i)
        {
            var mail = Info[i];
            if (!mail.CanGetPrize())
                continue;
            if (Cfg.Mail.SysOrNormal(mail.mtype) != mailClass)
                continue;
            if (mail.NeedCost() && !calculateCostMail)
                continue;
            if (mail.IsInReward(301) && Singleton<SoldierInfo>.Instance.AllFull())
                continue;
            mailsCanGetReward.Add(mail);
        }
        return mailsCanGetReward;
    }

    private string ToSidMidFormate(List<P_Mail> list)
    {
        sidMidBuilder.Length = 0;
        for (int i = 0; i < list.Count; ++i)
        {
            int sid = list[i].sid;
            int mid = list[i].mid;
            // The first pair gets no leading comma.
            if (i == 0)
                sidMidBuilder.Append(sid + "|" + mid);
            else
                sidMidBuilder.Append("," + sid + "|" + mid);
        }
        return sidMidBuilder.ToString();
    }

    private void AddToList(List<P_Item> list, string items)
    {
        if (string.IsNullOrEmpty(items))
            return;
        // Items that MergeToList cannot fold into an existing entry are appended as new entries.
        P_Item[] itemList = GlobalUtils.ParseItem(items);
        foreach (var parsedItem in itemList)
            if (!MergeToList(list, parsedItem))
                list.Add(parsedItem);
    }

    /// <summary>
    /// 是否有邮件可以领取奖励
    /// </summary>
    /// <param name="mailClass"></param>
    public bool HasRewardCanGet(int mailClass, bool calculateCostMail = false)
    {
        // Applies the same filters as GetMailCanGetReward, also skips mails where
        // IsRelevantToRewardPirate holds, and stops at the first match.
        for (var i = 0; i < Info.Count; ++i)
        {
            var mail = Info[i];
            if (!mail.CanGetPrize())
                continue;
            if (Cfg.Mail.SysOrNormal(mail.mtype) != mailClass)
                continue;
            if (mail.NeedCost() && !calculateCostMail)
                continue;
            if (mail.IsInReward(301) && Singleton<SoldierInfo>.Instance.AllFull())
                continue;
            if (mail.IsRelevantToRewardPirate())//主线海贼关联不再红点上显示
                continue;
            return true;
        }
        return false;
    }

    private bool MergeToList(List<P_Item> list, P_Item item)
    {
        // Only items that ItemForShow reports as common are merged; any other item keeps its own
        // entry.
        ItemForShow realItem = ItemForShow.Create(item.id, item.count, item.extra);
        if (!realItem.IsCommonItem())
            return false;
        // Searches from the end and adds the count to the first entry with the same id, so list[i]
        // changes in place.
        for (int i = list.Count - 1; i >= 0; --i)
            if (list[i].id == item.id)
            {
                list[i].count += item.count;
                return true;
            }
        return false;
    }

    private void SetMailRead(int mailClass)
    {
        // Zeroes the counter and marks every cached mail of the class read, then broadcasts
        // ReadAllMail just as ReadAll does.
        if (mailClass == 1)
            MetaInfo.sys_unread = 0;
        else
            MetaInfo.report_unread = 0;
        for (int i = Info.Count, j = 0; j < i; ++j)
        {
            P_Mail info = Info[j];
            if (Cfg.Mail.SysOrNormal(info.mtype) == mailClass)
                Info[j].isread = 1;
        }
        EventCenter.Instance.ReadAllMail.Broadcast(mailClass);
    }
}
