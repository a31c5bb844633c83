/*
 * Dialog for the save-lock force reset. It shows either an apply button, or a countdown with a
 * cancel button while a reset is pending. OnShow copies the current lock info into _info, which
 * RefreshTs then reads on each TimeManager second tick while the dialog is showing. SaveLockChange
 * events redraw the dialog, and SaveLockResetSuccess shows a message and closes it. The reset and
 * cancel callbacks only show a message and do not redraw the view themselves.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _D_SaveLockForceReset : Dialog
{
    private P_SaveLockInfo _info;
    private Button _reset;
    private Button _cancel;
    private Text _note1;
    private Text _time;
    private Text _note2;

    protected override void InitRef()
    {
        _reset = Find<Button>("Main_01/Btn_reset");
        _cancel = Find<Button>("Main_01/Btn_cancel");
        _note1 = Find<Text>("Main_01/Main/Text_note1");
        _time = Find<Text>("Main_01/Main/Text_time");
        _note2 = Find<Text>("Main_01/Main/Text_note2");
    }

    protected override void OnCreate()
    {
        // These listeners are added once, in OnCreate, and each checks IsShowing, so a hidden
        // dialog ignores lock changes, reset results and ticks.
        EventCenter.Instance.SaveLockChange.AddListener(()=>
        {
            if(IsShowing)
            {
                OnShow();
            }
        });

        EventCenter.Instance.SaveLockResetSuccess.AddListener(() =>
        {
            if(IsShowing)
            {
                MessageManager.Show(Lang.Get("安全锁已重置"));
                Close();
            }
        });
        
        // RefreshTs reads _info, which only OnShow sets, so OnShow has to run before ticks arrive
        // while the dialog is showing.
        TimeManager.Instance.TimePassSecond += ts =>
        {
            if (IsShowing)
            {
                RefreshTs(ts);
            }
        };

        _reset.onClick.AddListener(() =>
        {
            Singleton<SaveLockInfo>.Instance.DeletePassPort(() =>
            {
                MessageManager.Show(Lang.Get("强制解锁申请成功。"));
            });
        });

        _cancel.onClick.AddListener(() =>
        {
            Singleton<SaveLockInfo>.Instance.CancelReset(()=>
            {
                MessageManager.Show(Lang.Get("已取消申请"));
            });
        });
    }
    
    public void OnShow()
    {
        _info = Singleton<SaveLockInfo>.Instance.Info;
        Singleton<SaveLockInfo>.Instance.OpenForceResetView();
        if (_info.IsResetting())
        {
            RefreshTs(TimeManager.ServerTimestamp);
            _note1.gameObject.SetActive(false);
            _note2.gameObject.SetActive(true);
            _reset.gameObject.SetActive(false);
            _cancel.gameObject.SetActive(true);
        }
        else
        {
            // There is no countdown when no reset is pending, so any text left over from an
            // earlier pending view is cleared.
            _time.text = string.Empty;
            _note1.gameObject.SetActive(true);
            _note2.gameObject.SetActive(false);
            _reset.gameObject.SetActive(true);
            _cancel.gameObject.SetActive(false);
        }
    }
    
    private void RefreshTs(long ts)
    {
        if (_info.IsResetting())
        {
            // The remaining seconds are the unlock timestamp minus the given timestamp, cast to
            // int. For example, 90061 seconds left shows 1 day, 1 hour, 1 minute and 1 second.
            var time = new TimeSpan(0,0,(int)(_info.compulsory_unlock_ts - ts));
            _time.text = string.Format(Lang.Get("{0}天{1}小时{2}分{3}秒"), 
                time.Days, time.Hours, time.Minutes, time.Seconds);
        }
    }

    public override bool IsFullScreen()
    {
        return false;
    }
}
