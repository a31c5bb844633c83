/*
 * Runs the firecracker activity panel. Buttons first check item costs from config, then ask the
 * activity info object to compose or light firecrackers, passing animation methods here as
 * callbacks. Those callbacks share one DOTween sequence, which plays an animator clip, may show
 * rewards and then resets the firecracker display. Refresh runs on show, on updates to this
 * activity and on item updates, and redraws counts, the score slider and material slots. A
 * per-second tick updates the time label, and OnDestroy removes the listeners that OnCreate adds.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class _Activity_2118_UI : ActivityUI
{
    private Button _getFireMat;
    private Button _buyFire;
    private Button _makeFire;
    private Button _lightFire;
    private Button _lightSuperFire;
    private Button _btnBigeward;
    private Button _btnRewardsRate;
    private Button _tip;

    private Slider _sliderFirePoint;
    private Text _textSliderFirePoint;

    private ActInfo_2118 _actInfo;
    private Text _haveFire;
    const int Aid = 2118;

    /// <summary>
    /// Shows how many of one item the bag holds, and opens that item's tip next to its icon when
    /// clicked.
    /// </summary>
    public class FireMatItem : JDBehaviour
    {
        private Text _num;
        private Button _btn;
        public override void Awake()
        {
            base.Awake();
            _num = transform.Find<Text>("Text");
            _btn = transform.Find<Button>("Icon");
        }

        public void Refresh(int id)
        {
            var r = Singleton<BagInfo>.Instance.GetItemCount(id);
            _num.text = Lang.Get("拥有:{0}", GLobal.NumFormat(r));
            // The handler captures id, so the tip matches the id passed to the most recent
            // Refresh.
            _btn.onClick.SetListener(() => { ItemHelper.ShowTip(id, 1, _btn.transform); });
        }
    }

    /// <summary>
    /// One slot per make-cost entry in config order; RefrshMatCount indexes these three directly,
    /// so the cost list must not hold more than three entries.
    /// </summary>
    private FireMatItem[] _matItem;
    public override void OnCreate()
    {
        _buyFire = transform.Find<Button>("Btn_buyFire");
        _makeFire = transform.Find<Button>("Min_01/Btn_makeFire");
        _lightFire = transform.Find<Button>("Min_01/FireCrackers/Ani/baozu");
        _lightSuperFire = transform.Find<Button>("Min_02/Btn_makeFire");
        _objSuperFire = transform.Find<GameObject>("Min_02");
        _objMergeFire = transform.Find<GameObject>("Min_01");
        _getFireMat = transform.Find<Button>("Btn_getFireMat");
        _btnBigeward = transform.Find<Button>("Slider/Btn_reward");
        _btnRewardsRate = transform.Find<Button>("Min_01/Btn_reward");
        _tip = transform.Find<Button>("Btn_tip");

        _actTime = transform.Find<Text>("Text_time");
        _haveFire = transform.Find<JDText>("Min_01/Text_fireNum");

        _matItem = new[]
        {
            transform.Find<GameObject>("Min_01/Icon1").AddBehaviour<FireMatItem>(),
            transform.Find<GameObject>("Min_01/Icon2").AddBehaviour<FireMatItem>(),
            transform.Find<GameObject>("Min_01/Icon3").AddBehaviour<FireMatItem>()
        };

        _sliderFirePoint = transform.Find<Slider>("Slider");
        _textSliderFirePoint = transform.Find<JDText>("Slider/TextValue");

        _animNormal = transform.Find<Animator>("Min_01/FireCrackers/Ani");
        _animFire = transform.Find<Animator>("Min_02/FireCrackers/Ani");
        _buyFire.onClick.AddListener(() => { DialogManager.Show<_D_Top_2118BuyFirecracker>().OnShow(); });
        _makeFire.onClick.AddListener(() =>
        {
            // The first cost item that falls short shows a note and stops the click, so
            // ComposeFirecrackers is requested only when every cost is covered.
            foreach (var item in Cfg.Activity2118.GetMakeFireCrackerCost())
            {
                if (!ItemHelper.IsCountEnough(item.id, item.count))
                {
                    ShowNotEnoughNote(item);
                    return ;
                }
            }
            _actInfo.ComposeFirecrackers(MakeFireAnim);
        });
        _lightFire.onClick.AddListener(() =>
        {
            // Clicks are ignored while any make or light sequence is playing, because starting a
            // new one would kill the running one.
            if (_seq != null && _seq.IsPlaying()){
                return;
            }
            var costInfo = Cfg.Activity2118.GetLightFirecrackersCost();
            if (ItemHelper.IsCountEnough(costInfo.id, costInfo.count))
            {
                _actInfo.LightFirecrackers(LightFireAnim);
            }
            else
            {
                ShowNotEnoughNote(costInfo);
            }
        });

        _lightSuperFire.onClick.AddListener(() =>
        {
            var actInfo = ActInfo_2118.Instance;
            if (actInfo == null)
            {
                return;
            }

            // Nothing happens unless a super reward is currently claimable; LightFireAnim is
            // reused as the callback.
            if (actInfo.CanGetSuperReward())
            {
                _actInfo.LightSuperFirecrackers(LightFireAnim);
            }
        });
        _btnBigeward.onClick.AddListener(() => { DialogManager.Show<_D_Top_2118BigRewardTips>().OnShow(); });
        _btnRewardsRate.onClick.AddListener(() => { DialogManager.Show<_D_Top_2118RewardOdds>().OnShow(); });
        _tip.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(HelpType.Act2118, _tip.transform.position, Direction.LeftDown, 350);
        });
        _getFireMat.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_2118Mission>().OnShow();
        });

        // Each subscription here has a matching removal in OnDestroy.
        EventCenter.Instance.UpdateActivityUI.AddListener(ActivityUpdate);
        TimeManager.Instance.TimePassSecond += UpdateTime;
        EventCenter.Instance.UpdatePlayerItem.AddListener(OnItemUpdate);

    }

#region PeiZhi

    private GameObject _objSuperFire;
    private GameObject _objMergeFire;
    private Text _actTime;
    private Animator _animNormal;
    private Animator _animFire;

#endregion
    private Sequence _seq;
    private Sequence _seqShakeSmallFire;

    /// <summary>
    /// Any running shake is always stopped first, so passing false just ends it. Passing true
    /// resets the rotation and loops forever: a one-second z-axis shake of up to 90 degrees, then a
    /// three-second pause, giving a four-second cycle.
    /// </summary>
    private void ShakeFireAnim(bool showAnim)
    {
        if (_seqShakeSmallFire != null && _seqShakeSmallFire.IsPlaying())
        {
            _seqShakeSmallFire.Kill();
            _seqShakeSmallFire = null;
        }
        
        if (!showAnim)
            return;

        _btnBigeward.transform.eulerAngles = Vector3.zero;
        _seqShakeSmallFire = DOTween.Sequence();
        _seqShakeSmallFire.Append(_btnBigeward.transform.DOShakeRotation(1, new Vector3(0, 0, 90), 5, 90)).
                           AppendInterval(3).SetLoops(-1);
    }

    /// <summary>
    /// Restarts the make clip from frame 0, then resets the firecracker state after one second.
    /// </summary>
    private void MakeFireAnim()
    {
        if (_seq != null && _seq.IsPlaying())
        {
            _seq.Kill();
            _seq = null;
        }

        _seq = DOTween.Sequence();
        _seq.PrependCallback(() =>
        {
            _animNormal.speed = 1;
            _animNormal.Play("ani_pfb_eff_baozu_newyear01", -1, 0);
        }).AppendInterval(1).AppendCallback(() =>
        {
            SetBaozuOriginState();
        });
    }

    /// <summary>
    /// Mode 0 animates the normal firecracker and any other mode animates the super one. Rewards
    /// appear 2.25 seconds in, only if the reward string is non-empty, and the state resets 0.5
    /// seconds later, 2.75 seconds in total.
    /// </summary>
    private void LightFireAnim(int mode, string reward)
    {
        if (_seq != null && _seq.IsPlaying())
        {
            _seq.Kill();
            _seq = null;
        }
        
        _seq = DOTween.Sequence();
        _seq.PrependCallback(() =>
        {
            if (mode == 0)
            {
                _animNormal.speed = 1;
                _animNormal.Play("ani_pfb_eff_baozu_newyear03", -1, 0);
            }
            else
            {
                _animFire.speed = 1;
                _animFire.Play("ani_pfb_eff_baozu_newyear03", -1, 0);
            }
        }).AppendInterval(2.25f).AppendCallback(() =>
        {
            if (!string.IsNullOrEmpty(reward))
            {
                MessageManager.ShowRewards(reward);
            }
            
        }).AppendInterval(0.5f).AppendCallback(() =>
        {
            SetBaozuOriginState();
        });
    }

    /// <summary>
    /// Killing both sequences keeps pending callbacks, such as reward popups or the reset, from
    /// firing after the panel closes.
    /// </summary>
    public override void OnClose()
    {
        base.OnClose();
        
        if (_seq != null && _seq.IsPlaying())
        {
            _seq.Kill();
            _seq = null;
        }
        if (_seqShakeSmallFire != null && _seqShakeSmallFire.IsPlaying())
        {
            _seqShakeSmallFire.Kill();
            _seqShakeSmallFire = null;
        }
    }

    /// <summary>
    /// Plays the idle clip on both animators, then shows exactly one panel: the super-firecracker
    /// panel while a super reward is claimable, otherwise the merge panel.
    /// </summary>
    private void SetBaozuOriginState()
    {
        _animNormal.Play("ani_pfb_eff_baozu_newyear04", -1, 0);
        _animFire.Play("ani_pfb_eff_baozu_newyear04", -1, 0);
        
        if (_actInfo.CanGetSuperReward())
        {
            _objMergeFire.SetActive(false);
            _objSuperFire.SetActive(true);
        }
        else
        {
            _objMergeFire.SetActive(true);
            _objSuperFire.SetActive(false);
        }
    }

    private void ShowNotEnoughNote(P_Item _costItem)
    {
        var costInfo = ItemForShow.Create(_costItem.id, _costItem.count);
        // The alert text is built from the item's quality colour, its name and the required count.
        Alert.Ok(Lang.Get("<color={0}>{1}</color>不足{2}", costInfo.GetQua().GetQuaColorText(),
                 costInfo.GetName(), costInfo.GetCount()));
    }

    public override void OnShow()
    {
        // Passing true also resets the firecracker state, and the time is drawn immediately
        // instead of waiting for the next tick.
        Refresh(true);
        UpdateTime(TimeManager.ServerTimestamp);
    }

    private void ActivityUpdate(int aid)
    {
        // Updates for other activities are ignored.
        if (aid != Aid)
        {
            return;
        }

        Refresh(false);
    }

    private void OnItemUpdate()
    {
        Refresh(false);
    }

    /// <summary>
    /// Does nothing unless the calendar dialog is shown and activity info exists; _actInfo is
    /// re-read each time so later calls use fresh data.
    /// </summary>
    private void Refresh(bool onShow)
    {
        if (!DialogManager.IsDialogShown<_D_ActCalendar>())
        {
            return;
        }

        _actInfo = (ActInfo_2118)Singleton<ActivityManager>.Instance.GetActivityInfo(Aid);
        if (_actInfo == null)
        {
            return;
        }

        if (onShow)
        {
            SetBaozuOriginState();
        }

        // Reads the bag count of item 80104 for the owned-count label.
        var haveCount = Singleton<BagInfo>.Instance.GetItemCount(80104);
        _haveFire.text = Lang.Get("当前拥有爆竹：{0}", GLobal.NumFormat(haveCount));
        RefreshFirePoint();
        RefrshMatCount();
    }

    /// <summary>
    /// The maximum comes from config, keyed by how many super rewards have been claimed and by the
    /// current step. The float cast avoids integer division: 150 of 200 gives 0.75 rather than 0.
    /// Once the score reaches the maximum, the reward button starts shaking.
    /// </summary>
    private void RefreshFirePoint()
    {
        var firePoint = _actInfo.ActInfo.fire_score;
        var maxPoint = Cfg.Activity2118.GetSuperRewardLimit(_actInfo.ActInfo.super_fire_reward_get_ids.Count,
                                                            _actInfo.ActInfo.step);
        _sliderFirePoint.value = firePoint / (float)maxPoint;
        _textSliderFirePoint.text = Lang.Get("{0}/{1}", GLobal.NumFormat(firePoint), GLobal.NumFormat(maxPoint));

        ShakeFireAnim(firePoint >= maxPoint);
    }

    
    /// <summary>
    /// Unsubscribing stops the timer and event centre from calling into a destroyed panel.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        TimeManager.Instance.TimePassSecond -= UpdateTime;
        EventCenter.Instance.UpdatePlayerItem.RemoveListener(OnItemUpdate);
        EventCenter.Instance.UpdateActivityUI.RemoveListener(ActivityUpdate);
    }
    
    /// <summary>
    /// The checks run in order and the first match wins. Before startts the label shows the start
    /// description; before stop_ts it shows the open time left; while LeftTime is at least 0 it
    /// shows the display-period countdown; after that it shows that the activity has ended.
    /// </summary>
    private void UpdateTime(long nowTs)
    {
        // This reassigns the shared _actInfo field, which the button handlers also use.
        _actInfo = ActInfo_2118.Instance;
        if (_actInfo == null)
        {
            return;
        }

        if (nowTs - _actInfo._data.startts < 0)
        {
            _actTime.text = GlobalUtils.GetActivityStartTimeDesc(_actInfo._data.startts);
            return;
        }
        if(nowTs < _actInfo.ActInfo.stop_ts)
        {
            // 开放时间
            _actTime.text = GlobalUtils.ActivityLeftTime(_actInfo.ActInfo.stop_ts - nowTs, true);
            return;
        }
        if(_actInfo.LeftTime >= 0)
        {
            // 展示期
            _actTime.text = Lang.Get("展示期倒计时 {0}", GlobalUtils.ActivityLeftTime(_actInfo.LeftTime, false));
            return ;
        }
        
        _actTime.text = Lang.Get("活动已经结束");
    }

    /// <summary>
    /// Each slot gets the cost id at its own index, so slot order follows config order.
    /// </summary>
    private void RefrshMatCount()
    {
        var costItems = Cfg.Activity2118.GetMakeFireCrackerCost();
        for (int i = 0; i < costItems.Length; i++)
        {
            _matItem[i].Refresh(costItems[i].id);
        }
    }
}
