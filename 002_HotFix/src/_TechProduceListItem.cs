/*
 * Drives one row of the research queue list, binding the widgets under a given Transform to a
 * queue slot (P_ProduceItem) and the ProduceTeamInfo that owns it. The constructor finds every
 * widget and attaches the fixed button handlers once, so Refresh must supply data before any
 * button is clicked, because those handlers read _info and _produce at click time. Refresh picks
 * the layout by slot state: Free shows the idle panel, Finish shows a harvest button with a
 * highlight effect, and Busy or Wait go to DoRefresh. RefreshTime can also be called alone to
 * update the countdown and progress bar of a running slot.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _TechProduceListItem
{
    /// <summary>
    /// 研究阶段
    /// </summary>
    [Tooltip("研究阶段")]
    Text _textStep = null;

    /// <summary>
    /// 科技icon
    /// </summary>
    [Tooltip("科技icon")]
    Image _icon = null;

    /// <summary>
    /// 生产状态的列表项
    /// </summary>
    [Tooltip("生产状态的列表项")]
    GameObject _busy = null;

    /// <summary>
    /// 空闲状态的列表项
    /// </summary>
    [Tooltip("空闲状态的列表项")]
    GameObject _free = null;

    /// <summary>
    /// 正在生产的产品名称
    /// </summary>
    [Tooltip("正在生产的产品名称")]
    Text _name = null;

    /// <summary>
    /// 生产完成剩余时间
    /// </summary>
    [Tooltip("生产完成剩余时间")]
    Text _leftTime = null;

    /// <summary>
    /// 生产加速按钮
    /// </summary>
    [Tooltip("生产加速按钮")]
    Button _btnSpeedUp = null;

    /// <summary>
    /// 免费生产加速按钮
    /// </summary>
    [Tooltip("免费生产加速按钮")]
    Button _btnFreeSpeedUp = null;

    /// <summary>
    /// 帮助生产加速按钮
    /// </summary>
    [Tooltip("帮助生产加速按钮")]
    Button _btnHelpSpeedUp = null;

    /// <summary>
    /// 生产收获按钮
    /// </summary>
    [Tooltip("生产收获按钮")]
    protected Button _btnHarvest = null;

    /// <summary>
    /// 生产进度条
    /// </summary>
    [Tooltip("生产进度条")]
    Slider _slider = null;

    /// <summary>
    /// Current slot data; replaced on every Refresh and by the callback of the free talent
    /// speed-up.
    /// </summary>
    P_ProduceItem _info;

    public Transform transform{ get; private set; }

    ProduceTeamInfo _produce;

    /// <summary>
    /// Cached result of the state-help check, read by DoRefresh to choose between the help button
    /// and the normal speed-up button.
    /// </summary>
    bool _helpFree = false;

    public _TechProduceListItem(Transform trans)
    {
        transform = trans;
        _textStep = transform.Find<Text>("Busy/TextTechStep", true);
        _icon = transform.Find<Image>("Busy/Icon/Icon", true);
        _busy = transform.Find("Busy").gameObject;
        _free = transform.Find("Free").gameObject;
        _name = transform.Find<Text>("Busy/TextTechName", true);
        _leftTime = transform.Find<Text>("Busy/Slider/TextLeftTime", true);
        _btnSpeedUp = transform.Find<Button>("Busy/BtnSpeedup", true);
        _btnHarvest = transform.Find<Button>("Busy/BtnHarvest", true);
        _btnFreeSpeedUp = transform.Find<Button>("Busy/BtnFreeSpeedup", true);
        _btnHelpSpeedUp = transform.Find<Button>("Busy/BtnHelpSpeedup", true);
        _slider = transform.Find<Slider>("Busy/Slider", true);
        InitButtons();
    }

    /// <summary>
    /// Help availability is computed before branching, so it is fresh even for free slots. Free
    /// slots return early, so the step text, icon and exposed-button registrations below are only
    /// updated in the Finish, Busy and Wait states.
    /// </summary>
    public void Refresh(ProduceTeamInfo produceList, P_ProduceItem info)
    {
        _produce = produceList;
        _info = info;
        // 帮助时间
        _helpFree = StateHelpInfo.Instance.CanGetStateHelp(_info.pid, (int)HelpStateType.Tech, 0);

        if (info.used == ProduceState.Free)
        {
            SetBusy(false);
            return;
        }
        if (info.used == ProduceState.Finish)
        {
            _leftTime.text = Lang.Get("完成");
            _slider.normalizedValue = 1;
            _btnSpeedUp.gameObject.SetActive(false);
            _btnFreeSpeedUp.gameObject.SetActive(false);
            _btnHelpSpeedUp.gameObject.SetActive(false);
            _btnHarvest.gameObject.SetActive(true);
            // Reuses a harvest highlight already attached to this button and creates one only when
            // none is found, so repeated refreshes do not stack several effects.
            RectBtnEffect eff = EffectManager.FindEffect<RectBtnEffect>(_btnHarvest.transform, (int)EffectLayer.rectBtnHarvest);
            if (eff == null)
            {
                eff = new RectBtnEffect(_btnHarvest.transform, 12, EffectLayer.rectBtnHarvest);
            }
            else
            {
                eff.ShowEffect();
            }
        }
        else
        {
            // Any unfinished state hides a highlight left over from an earlier Finish refresh of
            // this reused row.
            RectBtnEffect eff = EffectManager.FindEffect<RectBtnEffect>(_btnHarvest.transform, (int)EffectLayer.rectBtnHarvest);
            if (eff != null)
            {
                eff.HideEffect();
            }
            DoRefresh();
        }
        int techId = info.pid;
        cfg_tech tempTech = Cfg.Tech.GetTechData(techId);
        // Shows progress as current step over the configured total, e.g. "2/5" for step 2 of a
        // five-step tech.
        _textStep.text = Lang.Get("研究进度:") + " " + Uinfo.Instance.Tech.GetCurrentStep(techId).ToString() + "/" + tempTech.totalstep.ToString();
        _icon.sprite = Cfg.Tech.GetTechIcon(techId);

        ExposedUI.Expose(new S_HarvestTechBtn(_btnHarvest, info));
        ExposedUI.Expose(new S_TechSpeedUp(_btnFreeSpeedUp));
    }

    /// <summary>
    /// Handles only Busy and Wait; any other state reaching here throws, so Refresh must filter out
    /// Free and Finish first.
    /// </summary>
    void DoRefresh()
    {
        
        SetBusy(true);
        if (_name)
        {
            _name.text = GetProductionName(_info);
        }
        switch (_info.used)
        {
            case ProduceState.Busy:
                RefreshTime(_info.left_time);
                // When the talent allows a free speed-up, only the free button is shown; its click
                // asks for the free speed-up and re-runs Refresh with the returned slot so the row
                // reflects the new timing.
                if (Uinfo.Instance.Talent.CanTechTalentSpeedUp(_info))
                {
                    _btnHelpSpeedUp.gameObject.SetActive(false);
                    _btnSpeedUp.gameObject.SetActive(false);
                    _btnFreeSpeedUp.gameObject.SetActive(true);
                    _btnFreeSpeedUp.onClick.SetListener(() =>
                        {
                            Uinfo.Instance.Produce.TechSpeedUpTalentFree(_info.id, (P_ProduceItem data) =>
                                {
                                    _info = data;
                                    Refresh(_produce, _info);
                                });
                        });
                }
                else
                {
                    // Otherwise exactly one of the normal and help buttons is visible, chosen by
                    // _helpFree.
                    _btnSpeedUp.gameObject.SetActive(!_helpFree);
                    _btnHelpSpeedUp.gameObject.SetActive(_helpFree);
                    _btnFreeSpeedUp.gameObject.SetActive(false);
                }
                _btnHarvest.gameObject.SetActive(false);

                break;
            // A waiting slot shows a queued message and an empty bar instead of a countdown.
            case ProduceState.Wait:
                _btnSpeedUp.gameObject.SetActive(false);
                _btnHarvest.gameObject.SetActive(false);
                _leftTime.text = Lang.Get("等待前一队列完成");
                _slider.normalizedValue = 0;
                break;
            default:
                throw new Exception("Undefiend produceState: " + _info.used);
        }
    }

    void SetBusy(bool isBusy)
    {
        _busy.SetActive(isBusy);
        _free.SetActive(!isBusy);
    }

    private string GetProductionName(P_ProduceItem info)
    {
        return string.Format(Lang.Get("{0} Lv.{1}"), Cfg.Tech.GetTechName(info.pid), Cfg.Tech.GetTechLv(info.pid));
    }

    /// <summary>
    /// Called once from the constructor; the handlers read _info and _produce when clicked, so they
    /// act on the slot from the latest Refresh.
    /// </summary>
    void InitButtons()
    {
        _btnHarvest.onClick.AddListener(delegate
            {
                int tid = _info.pid;
                // The tech id is captured before the request so the tip shown in the callback
                // names the harvested tech even if _info changes meanwhile.
                _produce.Harvest(_info.id, _info.building_pos, delegate(P_Item[] items)
                    {
                        MessageManager.ShowTechTip(tid);
                    });
                //播音效
                Game.Instance.AudioManager.PlaySound(AudioType.Button, 25);
            });

        _btnSpeedUp.onClick.AddListener(delegate
            {
                DialogManager.Show<_D_SelectSpeedUp>().OnShowTech(_info, _produce);
            });

        // Sending a help request swaps the help button for the normal speed-up button at once, so
        // this view asks for help only once until the next Refresh recomputes _helpFree.
        _btnHelpSpeedUp.onClick.AddListener(delegate
            {
                _btnHelpSpeedUp.gameObject.SetActive(false);
                _btnSpeedUp.gameObject.SetActive(true);
                //发送求助消息
                StateHelpInfo.Instance.NeedStateHelp((int)HelpStateType.Tech, _info.building_pos);
            });
    }

    /// <summary>
    /// The text uses the remaining time clamped at zero, while the bar shows elapsed over total: 30
    /// seconds left of 120 gives 1 - 30/120 = 0.75.
    /// </summary>
    public void RefreshTime(int leftTime)
    {
        string leftTimeStr = GLobal.TimeFormat(Math.Max(leftTime, 0), true, true);
        _slider.normalizedValue = 1f - (1f * leftTime / _info.total_time);
        _leftTime.text = leftTimeStr;
    }

}
