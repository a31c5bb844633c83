/*
 * Chooses which of four child training views to show for a captain and forwards refreshes,
 * training results and countdown ticks to them. Awake creates the child behaviours and builds
 * _trainViews in the same order as the TrainState values, so SwitchToState can activate a view by
 * index. A view is chosen by checking, in a fixed order, quality upgrade readiness, the level cap,
 * break training eligibility and maximum quality. After a training request succeeds, the child
 * calls RefreshTrainPanel(true) to show the NextStep view and then RefreshTrainResult to animate
 * experience and announce a newly unlocked skill.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _CaptTrainPanel : JDBehaviour
{
    public GameObject[] _trainViews;
    public _CaptSyncTrain _syncTrainViews;
    public _CaptBreakTrain _breakTrainViews;
    public _CaptGradeUp _gradeUpViews;
    public _CaptNextStep _nextStepViews;

    public bool _isTraining = false;

    private int _cid;

    public override void Awake()
    {
        base.Awake();
        // The order here must match TrainState: SyncTrain 0, BreakTrain 1, GradeUp 2, NextStep 3.
        _trainViews = new GameObject[]
        {
            transform.Find("SyncTrain").gameObject,
            transform.Find("BreakTrain").gameObject,
            transform.Find("GradeUp").gameObject,
            transform.Find("NextStep").gameObject
        };
        _syncTrainViews = transform.Find("SyncTrain").gameObject.AddBehaviour<_CaptSyncTrain>();
        _breakTrainViews = transform.Find("BreakTrain").gameObject.AddBehaviour<_CaptBreakTrain>();
        _gradeUpViews = transform.Find("GradeUp").gameObject.AddBehaviour<_CaptGradeUp>();
        _nextStepViews = transform.Find("NextStep").gameObject.AddBehaviour<_CaptNextStep>();
    }

    /// <summary>
    /// Switches to another captain but keeps the last training flag, so a panel in its result view
    /// stays there.
    /// </summary>
    public void RefreshTrainPanel(int cid)
    {
        _cid = cid;
        RefreshTrainPanel(_isTraining);
    }

    public enum TrainState
    {
        Undefine = -1,
        SyncTrain = 0,
        BreakTrain = 1,
        Upgrade = 2,
        NextStep = 3,
    }

    private TrainState _nowS = TrainState.Undefine;
    /// <summary>
    /// Activates only the view whose index equals the state and hides the rest. Undefine (-1) would
    /// hide them all.
    /// </summary>
    private void SwitchToState(TrainState s)
    {
        _nowS = s;
        int nowS = (int) _nowS;
        for (int i = 0; i < _trainViews.Length; i++)
        {
            _trainViews[i].SetActive(nowS == i);
        }
    }

    /// <summary>
    /// Chooses the view by the first matching case. The result view comes first, when isTraining is
    /// set. Next comes an upgrade the player can afford, below maximum quality. Then sync training,
    /// if the quality's level cap is above the current level or unlimited. Then break training, if
    /// the captain is below maximum quality, under a cap, has open_lv above 0 and has learned the
    /// break skill. Anything else shows the upgrade view disabled.
    /// </summary>
    public void RefreshTrainPanel(bool isTraining = false)
    {
        _isTraining = isTraining;   //这个布尔值是 是否从训练按钮点击进该显示
        if (isTraining)
        {
            SwitchToState(TrainState.NextStep);
            _nextStepViews.Refresh(this);
            return;
        }

        int qua = CaptainInfo.Instance.GetCaptainQua(_cid);     //舰长品质
        int lv = CaptainInfo.Instance.GetCaptainLv(_cid);       //舰长等级

        int maxQua = Cfg.Captain.GetCaptainQuaMax(_cid);    //舰长品质最大值
        CaptainLvLimit quaUp = Cfg.Captain.GetCaptainLvLimit(_cid, qua, lv);    //获得当前品质下 限制等级
        //获取品质提升所需材料数量
        cfg_captain info = Cfg.Captain.GetCaptainData(_cid);        //舰长card数据
        long costCount = MainContext.GetModule<BagInfo>().GetItemCount(info.summons_itemid);     //舰长对应的碎片数量
        int quaCost = Cfg.Captain.GetQuaUpPathCost(_cid, qua);      //舰长进阶所需物品数量
        bool isQuaMax = maxQua <= CaptainInfo.Instance.GetCaptainQua(_cid);

        // The upgrade is offered as available only when the fragments held reach the quality-up
        // cost and quality is not yet at the maximum.
        if (costCount >= quaCost && !isQuaMax)
        {
            SwitchToState(TrainState.Upgrade);
            _gradeUpViews.RefreshGradeUp(quaUp,
                true,
                _cid);
        }
        else if (quaUp.lv > lv || quaUp.lvUpUnLimit)     //品质级数提升已超过当前等级 或者 无级数限制
        {
            SwitchToState(TrainState.SyncTrain);
            _syncTrainViews.RefreshSyncTrain(_cid, this);
        }
        //连锁训练界面
        else if (!isQuaMax && !quaUp.lvUpUnLimit && Cfg.Captain.GetCaptainData(_cid).open_lv > 0 && Cfg.Captain.IsCaptainLearnBreakTrainSkill(_cid))
        {
            SwitchToState(TrainState.BreakTrain);
            _breakTrainViews.RefreshBreakTrain(quaUp, _cid, this);
        }
        //品质已达上限时，显示进阶界面，提示品质已达到上限
        else if (isQuaMax)
        {
            quaUp.desc = Lang.Get("品质已提升至上限");
            SwitchToState(TrainState.Upgrade);
            _gradeUpViews.RefreshGradeUp(quaUp, false, _cid);
        }
        else
        {
            SwitchToState(TrainState.Upgrade);
            _gradeUpViews.RefreshGradeUp(quaUp, false, _cid);
        }
    }

    /// <summary>
    /// Applies a training result. Experience gained is new minus old, and the level tween runs only
    /// when the gain is positive and the captain dialog is showing.
    /// </summary>
    public void RefreshTrainResult(int sid, int lvUp,P_Captain oldInfo)
    {
        P_Captain capt = CaptainInfo.Instance.CaptainDic[_cid];
        int exp = capt.captain_exp - oldInfo.captain_exp; //获得的经验
        //最后一级经验百分比
        int max, curr;
        float finalPercent = Cfg.Captain.GetTrainExpPercent(capt.captain_lv, capt.captain_exp, out curr, out max);
        if (exp > 0)
        {
            _D_Captain dialog = DialogManager.GetInstanceOfDialog<_D_Captain>();
            if (dialog != null && dialog.IsShowing)
            {
                dialog.LvUpTweenStart(oldInfo.captain_lv, lvUp, curr, finalPercent, true);
            }
        }

        _nextStepViews.RefreshDesc(sid, _cid, capt.ship_id, exp);

        //弹出技能来提示
        Dictionary<int,List<int>> skills = Cfg.Captain.GetCaptainSkillExcludeMetal(_cid, 0);
        int newSkillId = 0;
        int oldLv = oldInfo.captain_lv;
        int newLv = capt.captain_lv;
        // Finds the first skill, in dictionary order, with a required level in the range (oldLv,
        // newLv]. Going from level 9 to 11, a requirement of 10 or 11 matches but 9 does not. Only
        // one skill tip is shown, even if several skills unlocked.
        foreach (var skill in skills)
        {
            for (int i = 0, count = skill.Value.ToList().Count; i < count; ++i)
            {
                int needLv = skill.Value[i];
                if (needLv <= newLv && needLv > oldLv)
                {
                    newSkillId = skill.Key;
                    break;
                }
            }
            if (newSkillId != 0)
            {
                break;
            }
        }
        if (newSkillId != 0)
        {
            _D_Captain dialog = DialogManager.GetInstanceOfDialog<_D_Captain>();
            if (dialog != null && dialog.IsShowing)
            {
                dialog.ShowSkillTip(newSkillId);
            }
        }
        
    }

    /// <summary>
    /// Only the break training and sync training views have countdowns. Ticks in the other states
    /// are dropped.
    /// </summary>
    public void RefreshCountDown()
    {
        if (_nowS == TrainState.BreakTrain)
        {
            _breakTrainViews.RefreshCountDown();
        }
        else if(_nowS == TrainState.SyncTrain)
        {
            _syncTrainViews.RefreshCountDown();
        }
    }

}
