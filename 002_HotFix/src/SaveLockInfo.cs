/*
 * Holds the client-side safety-lock state (whether a password is set, the pending forced-unlock
 * time) and gates sensitive actions behind a password dialog. Info is loaded by GetSaveLockInfo
 * and replaced or patched by the set, modify, forced-unlock and revoke calls, each of which
 * broadcasts SaveLockChange. _checked records a successful unlock in this session and is cleared
 * when the password is set or changed, so later gated actions prompt again. While a forced unlock
 * is pending, a timer at compulsory_unlock_ts runs ResetPassport.
 */
using System;
using UnityEngine;

public class SaveLockInfo : Singleton<SaveLockInfo>
{
    public P_SaveLockInfo Info = new P_SaveLockInfo();
    /// <summary>
    /// Set only by a successful CheckPassPort; while it is true, the gate methods skip the dialog.
    /// </summary>
    private bool _checked = false;

    // 此次进入游戏，当解锁被删除是否已经打开过页面
    private bool _haveOpen = false;

    public void GetSaveLockInfo(Action callback)
    {
        Rpc.SendWithTouchBlocking<P_SaveLockInfo>("getSafetyLockInfo", null,
            (data) => {
                Info = data;
                EventCenter.Instance.SaveLockChange.Broadcast();
                //添加强制删除的计时器
                if (Info.compulsory_unlock_ts > TimeManager.ServerTimestamp)
                {
                    if(!UpdateManager.Instance.ContainEvent(Info.compulsory_unlock_ts, ResetPassport))
                    {
                        UpdateManager.Instance.AddEvent(Info.compulsory_unlock_ts, ResetPassport);
                    }
                }
                callback?.Invoke();
            });
    }

    public void AddPushListener()
    {
        EventCenter.Instance.Push.AddListener((opcode, msg) =>
        {
            // Only the LockReset push opens the dialog, and it passes a null callback, so nothing
            // runs after input.
            if (opcode != (int)PushOpcode.LockReset)
            {
                return;
            }
            // 弹出通知页面
            _D_SaveLockInputPassPort dialog = DialogManager.Show<_D_SaveLockInputPassPort>();
            dialog.OnShow(null);
        });
    }

    void ResetPassport()
    {
        // When the forced unlock time passes, the password is treated as removed locally,
        // unless the forced unlock was revoked meanwhile.
        if (Info.compulsory_unlock_ts <= 0)
        {
            return;
        }
        Info.password_setted = false;
        EventCenter.Instance.SaveLockResetSuccess.Broadcast();
    }

    public void SetPassPort(string passport, string newPass, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_None>("setPassword", Json.ToJsonString(passport, newPass),
            (data) => {
                Info.password_setted = true;
                _checked = false;
                EventCenter.Instance.SaveLockChange.Broadcast();
                callback?.Invoke();
            });
    }

    public void ChangePassPort(string ori, string newPass, string newPass2, Action<bool> callback)
    {
        Rpc.SendWithTouchBlocking<P_SaveLockInfo>("modifyPassword", Json.ToJsonString(ori, newPass, newPass2),
            (data) => {
                Info = data;
                _checked = false;
                EventCenter.Instance.SaveLockChange.Broadcast();
                // Info is replaced whatever check_success holds; the callback gets true only when
                // it equals 1.
                callback?.Invoke(Info.check_success == 1);
            });
    }

    /// <summary>
    /// 删除密码
    /// </summary>
    public void DeletePassPort(Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_SaveLockInfo>("compulsoryUnlock", null, (data) => {
            Info = data;
            EventCenter.Instance.SaveLockChange.Broadcast();
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 删除申请
    /// </summary>
    /// <param name="callback"></param>
    public void CancelReset(Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_None>("revokeCompulsoryUnlockApplication", null, (data) => {
            // Zeroing the timestamp makes a scheduled ResetPassport return early and makes
            // IsResetting false.
            Info.compulsory_unlock_ts = 0;
            EventCenter.Instance.SaveLockChange.Broadcast();
            callback?.Invoke();
        });
    }

    //检查密码是否正确
    public void CheckPassPort(string input, Action<bool> callback = null)
    {
        Rpc.SendWithTouchBlocking<int>("unlock", Json.ToJsonString(input), (data) => { //data = 1 成功
            // A failed attempt leaves _checked as it was.
            if (data == 1)
            {
                _checked = true;
            }
            callback?.Invoke(data == 1);
        });
    }

    /// <summary>
    /// 检查装备强化安全锁
    /// </summary>
    public void CheckEquipImportant(int equipId, Action callback)
    {
        // A dialog is shown only when equipment quality is Gold or above, a password is set and no
        // unlock has happened yet; the callback is then passed to the dialog, and otherwise it
        // runs immediately.
        if (Cfg.ShipEquip.GetData(equipId).quality >= (int)ItemQuality.Gold &&
            Info.IsSetted() && !_checked)
        {
            _D_SaveLockInputPassPort dialog = DialogManager.Show<_D_SaveLockInputPassPort>();
            dialog.OnShow(callback);
        }
        else
        {
            callback();
        }
    }

    /// <summary>
    /// 装备强化安全锁
    /// 检查是否要输入密码
    /// </summary>
    public bool CheckEquipImportant(int equipId)
    {
        // Returns true when no password entry is needed, using the same condition as the callback
        // overload.
        return !(Cfg.ShipEquip.GetData(equipId).quality >= (int)ItemQuality.Gold &&
            Info.IsSetted() && !_checked);
    }

    public void ImportantRadarPassword(Action callback)
    {
        // Radar and gilding use the same gate without the quality check.
        if (Info.IsSetted() && !_checked)
        {
            _D_SaveLockInputPassPort dialog = DialogManager.Show<_D_SaveLockInputPassPort>();
            dialog.OnShow(callback);
        }
        else
        {
            callback();
        }
    }

    public void CheckGildingImportant(Action callback)
    {
        if (Info.IsSetted() && !_checked)
        {
            _D_SaveLockInputPassPort dialog = DialogManager.Show<_D_SaveLockInputPassPort>();
            dialog.OnShow(callback);
        }
        else
        {
            callback();
        }
    }

    public void OpenForceResetView()
    {
        // _haveOpen flips once per session; the broadcast lets HaveRedPoint listeners hide the
        // marker.
        if (!_haveOpen)
        {
            _haveOpen = true;
            EventCenter.Instance.SaveLockChange.Broadcast();
        }
    }

    public bool HaveRedPoint()
    {
        return Info.IsResetting() && !_haveOpen;
    }
}

public class P_SaveLockInfo
{
    public bool password_setted;
    public long compulsory_unlock_ts;
    public int check_success;

    public bool IsSetted()
    {
        return password_setted;
    }

    public bool IsResetting()
    {
        // True only while the forced-unlock time is still in the future by server time.
        return compulsory_unlock_ts > TimeManager.ServerTimestamp; //删除时间戳大于当前时间
    }
}
