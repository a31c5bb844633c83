/*
 * Runs the daily reward box tab as a small state machine held in state. Pressing get sets state 2
 * and asks the daily reward data for a draw. Its callback, ShowAndAdd, turns the result into prize
 * cards, opens the box and builds one DOTween sequence that flies each card into place; the
 * sequence ends in state 4 with the OK button shown. The rewards are announced and added to the
 * player's items through AddRewardShowHint: on OK, on close, or as soon as the animation ends if
 * the mall dialog has left this tab.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using DG.Tweening;

using UnityEngine;
using Object = UnityEngine.Object;

public class _MallDailyRewardTab : TabViewBase
{
    /// <summary>
    /// Prizes of the current draw, rebuilt by ShowAndAdd and read by the card animation.
    /// </summary>
    List<P_Item2> _prizes = new List<P_Item2>();
    private Text _note2;
    private Button _get;
    private Button _ok;
    private GameObject _box;
    /// <summary>
    /// Holds every card tween of the current draw; GetReward ignores presses while it is playing.
    /// </summary>
    private Sequence _totalseq;
    private ListView _listView;
    private int state = 1;   // 1, 未开启， 2, 数据取回， 3, 展示数据， 4, 领取奖励完毕
    private string _rewardStr = string.Empty; // 奖励显示文字
    /// <summary>
    /// Each box-effect renderer's own sorting order, captured on the first SetBoxEffectOrder call.
    /// </summary>
    private List<int> _renderOrder;
    private bool _init = false;
    private Text _name;
    private RewardBoxAnim _anim;
    private Button _finishAnim;
    private Button _showTip;
    private CardPos _cardPos;
    public override void OnCreate()
    {
        state = 1;
        var rewards = transform.Find<RectTransform>("Rewards");
        _anim = transform.Find("BoxEffect").gameObject.AddBehaviour<RewardBoxAnim>();
        _renderOrder = new List<int>(8);
        _listView = ListView.Create<DailyBoxPrizeItem>(null, rewards);
        // _cardPos gives each card's final local position from the prize count and the card's
        // index.
        _cardPos = new CardPos(3, 133, 161);
        InitRef();
        InitListener();
    }

    private void InitRef()
    {
        _note2 = transform.Find<Text>("Text_note2");
        _get = transform.Find<Button>("Btn_get");
        _ok = transform.Find<Button>("Btn_ok");
        _box = transform.Find<Transform>("BoxEffect").gameObject;
        _showTip = transform.Find<Button>("Btn_tip");
        _name = transform.Find<Text>("Text_name");
        _finishAnim = transform.Find<Button>("Btn_jumpAnim");
    }


    private void InitListener()
    {
        _finishAnim.onClick.AddListener(FinishAnim);
        _get.onClick.AddListener(GetReward);

        _ok.onClick.AddListener(() =>
        {
            AddRewardShowHint();
            state = 1;
            RefreshUi();
        });

        _showTip.onClick.AddListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.Sys, 9);
            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(HelpType.DailyReward, _showTip.transform.position,
                Direction.Up, 394, new Vector2(0, 40));
        });

        EventCenter.Instance.UpdateDailyRewardInfo.AddListener(RefreshUi);

        // On each tick the countdown note is refreshed only while no free opens are left; once
        // NextTime has passed, the waiting message is shown instead.
        TimeManager.Instance.TimePass += (time) =>
        {
            if (Uinfo.Instance.DailyReward.LeftTimes <= 0)
            {
                if (Uinfo.Instance.DailyReward.NextTime - TimeManager.ServerTimestamp <= 0)
                {
                    _note2.text = string.Format("<color=#99FFFFFF>{0}</color>", Lang.Get("正在发放奖励,请稍等..."));
                }
                else
                {
                    _note2.text = string.Format(Lang.Get("<color=#99FFFFFF>{0}秒后可免费开启</color>"),
                        GetLeftTime());
                }
            }
        };
    }


    void FinishAnim(){
        // Skipping works only while the cards are animating. Complete(true) also fires the
        // sequence's end callback, so the tab lands in state 4 with the OK button.
        if (state == 3)
        {
            _totalseq.Complete(true);
            state = 4;
            RefreshUi();
        }
    }

    private string GetLeftTime()
    {
        return GLobal.TimeFormat(Uinfo.Instance.DailyReward.NextTime - TimeManager.ServerTimestamp);
    }
    public override void OnShow()
    {
        SetBox();

        RefreshUi();
    }

    private void RefreshUi()
    {
        _note2.gameObject.SetActive(true);
        switch (state)
        {
            case 1: //未开启
                _listView.Clear();
                _anim.SetBoxClose(0.34f);
                // With no opens left, the get button is hidden and the note counts down to
                // NextTime; otherwise the note shows how many boxes are held.
                if (Uinfo.Instance.DailyReward.LeftTimes <= 0)
                {
                    _note2.text = string.Format(Lang.Get("<color=#99FFFFFF>{0}秒后可免费开启</color>"),
                        GetLeftTime());
                    _get.gameObject.SetActive(false);
                    _ok.gameObject.SetActive(false);
                }
                else
                {
                    _note2.text = string.Format(Lang.Get("当前拥有{0}个星际宝箱"), Uinfo.Instance.DailyReward.LeftTimes);
                    _get.gameObject.SetActive(true);
                    _ok.gameObject.SetActive(false);
                }

                var nameStr = Uinfo.Instance.DailyReward.Info.release_name;
                if (string.IsNullOrEmpty(nameStr))
                {
                    _name.text = string.Empty;
                }
                else
                {
                    // release_name may hold several parts separated by '|'; only the first part is
                    // shown.
                    _name.text = string.Format(Lang.Get("(由玩家：<color=#FFCC00FF>{0}</color>使用遗迹【福利天降】获得)"),nameStr.Split('|')[0]);
                }
                break;
            case 2://数据取回
                _name.text = string.Empty;
                break;
            case 3://展示数据
                _name.text = string.Empty;
                _anim.SetBoxOpen();
                  break;
            case 4://领取奖励完毕
                _name.text = string.Empty;
                _anim.SetBoxOpen();
                _note2.gameObject.SetActive(false);
                _get.gameObject.SetActive(false);
                _ok.gameObject.SetActive(true);
                break;
        }
    }

    private void GetReward()
    {
        // A press is ignored while the previous draw is still animating.
        if (_totalseq != null && _totalseq.IsPlaying())
        {
            return;
        }

        state = 2;
        Uinfo.Instance.DailyReward.GetDailyReward(ShowAndAdd);
    }

    void SetBox()
    {
        SetBoxEffectOrder();
    }

    public void SetBoxEffectOrder()
    {
        // The first pass records each renderer's own order; later passes reuse those base values,
        // so the canvas offset is never added twice. Example: a renderer at 5 under a canvas at
        // 100 gets 105; if the canvas later sits at 200, it gets 205, not 305. This relies on the
        // box keeping the same renderers in the same order.
        if (!_init)
        {
            for (int i = 0; i < _box.GetComponentsInChildren<Renderer>(true).Length; i++)
            {
                var render = _box.GetComponentsInChildren<Renderer>(true)[i];
                _renderOrder.Add(render.sortingOrder);
                render.sortingOrder =
                    _renderOrder[i] + transform.GetComponentInParent<Canvas>().sortingOrder;
            }

            _init = true;
        }
        else
        {
            for (int i = 0; i < _box.GetComponentsInChildren<Renderer>(true).Length; i++)
            {
                var render = _box.GetComponentsInChildren<Renderer>(true)[i];
                render.sortingOrder = _renderOrder[i] + transform.GetComponentInParent<Canvas>().sortingOrder;
            }
        }
    }

    private void ShowAndAdd(List<P_DailyRewardItem> prizes)
    {
        _prizes.Clear();
        _listView.Clear();
        // The server's vip field becomes rate, which DailyBoxPrizeItem uses to decide on the VIP
        // badge.
        for (int i = 0; i < prizes.Count; i++)
        {
            _prizes.Add(new P_Item2()
            {
                id = prizes[i].itemid,
                count = prizes[i].count,
                rate = prizes[i].vip
            });
        }

        // _rewardStr is kept until AddRewardShowHint consumes it, so the draw is granted once even
        // if OK, close and the end callback all run.
        _rewardStr = GlobalUtils.ToItemStr2(_prizes);
        _anim.OpenBox(0.34f);

        ClearState();

        // Any earlier sequence is finished before a fresh one replaces it.
        _totalseq.Complete();
        _totalseq = DOTween.Sequence();
        ShowReward();
    }

    private void ClearState()
    {
        _note2.gameObject.SetActive(false);
        _get.gameObject.SetActive(false);
        _listView.Clear();
    }

    public override void OnClose()
    {
        FinishAnim();
        state = 1;
        AddRewardShowHint();
    }

    void AddRewardShowHint()
    {
        if (_rewardStr != string.Empty)
        {
            MessageManager.ShowRewards(_rewardStr);
            Uinfo.Instance.AddItem(_rewardStr, true, true);
        }

        // Clearing the string is what stops a later call from showing and adding the same rewards
        // again.
        _rewardStr = string.Empty;
    }

    #region 展示奖励表现

    private void ShowReward()
    {
        state = 3;
        for (int i = 0; i < _prizes.Count; i++)
        {
            AddPrizeAnim(i);
        }

        // This runs after all card tweens. It switches to state 4 and grants the rewards at once
        // if the mall is closed, hidden or on another tab.
        _totalseq.AppendCallback(() =>
        {
            state = 4;
            RefreshUi();
            var mall = DialogManager.GetInstanceOfDialog<_D_Mall>();
            if (mall == null || !mall.IsShowing || !mall.IsInDailyRewardTab())
            {
                AddRewardShowHint();
            }
        });
        // The whole sequence starts 0.7 s late. Each card then takes 0.7 s: a 0.4 s spin joined
        // with the grow, then a 0.3 s shrink joined with the move. Three prizes therefore finish
        // about 2.8 s after the draw.
        _totalseq.SetDelay(0.7f);
    }

    private void AddPrizeAnim(int i)
    {
        DailyBoxPrizeItem item = _listView.AddItem<DailyBoxPrizeItem>().Refresh(_prizes[i]);
        // Each card starts at the list origin with zero scale, then grows while spinning before it
        // moves out.
        item.transform.localPosition = Vector3.zero;
        item.transform.localScale = Vector3.zero;
        Tween tweena = item.transform.DORotate(new Vector3(0, 360, 0), 0.4f, RotateMode.FastBeyond360);
        Tween tweenb = item.transform.DOScale(new Vector3(1.5f, 1.5f, 1f), 0.3f);

        // 播音
        Game.Instance.AudioManager.PlaySound(AudioType.Sys, 81, 1, 0, 0, 1, true);

        Tween tweenc = item.transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f);
        Vector3 end = (Vector3) _cardPos.Get(_prizes.Count, i);
        Tween tweend = item.transform.DOLocalMove(end, 0.3f);
        _totalseq.Append(tweena).Join(tweenb).Append(tweenc).Join(tweend);
    }

    /// <summary>
    /// True while at least one box opening is left.
    /// </summary>
    public bool IsAvaliable()
    {
        return Uinfo.Instance.DailyReward.LeftTimes > 0;
    }

    #endregion
}
