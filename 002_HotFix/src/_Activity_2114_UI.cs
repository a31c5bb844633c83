/*
 * Runs the activity 2114 draw panel from the ActInfo_2114.Instance singleton. Most handlers stop
 * when that instance is null, and several also stop when it is out of its duration. Draws use item
 * 72001: one per single draw, or the held count capped so a round's draws do not pass 10. A draw
 * event redraws the panel. At round 2 with no draws yet, the star map switches to its special mode
 * and a reward dialog opens after half a second. That dialog's callback returns the map to normal.
 */
using UnityEngine;
using UnityEngine.UI;

public class _Activity_2114_UI : ActivityUI
{
	private Button _btnHelp;
	private JDText _textCountDown;
	private Button _btnAddDrawCount;
	private JDText _textHaveDrawCount;
	private Button _btnDraw;
	private Button _btnDrawAll;
	private JDText _textDrawAll;
	private Button _btnShop;
	private Button _btnGift;
	private _Act2114StarMap _starMap;
    private JDText _textTips;

    private HelpType _helpType;
    /// <summary>
    /// Passed to RefreshPoint; set when the round-2 draw event fires and cleared in the reward
    /// dialog's callback.
    /// </summary>
    private bool _showSpecialLineMap = false;

	public override void OnCreate()
	{
        _helpType = HelpType.Act2114;
		_btnHelp = transform.Find<Button>("BtnHelp");
		_textCountDown = transform.Find<JDText>("TextTime");
		_btnAddDrawCount = transform.Find<Button>("ButtonAddDrawCount");
		_textHaveDrawCount = _btnAddDrawCount.transform.Find<JDText>("Text");
		_btnDraw = transform.Find<Button>("ButtonDraw");
		_btnDrawAll = transform.Find<Button>("ButtonDraw5");
		_textDrawAll = transform.Find<JDText>("ButtonDraw5/Text");
		_btnShop = transform.Find<Button>("ButtonShop");
		_btnGift = transform.Find<Button>("ButtonGift");
		_starMap = transform.Find<GameObject>("starMap").AddBehaviour<_Act2114StarMap>();
        _textTips = transform.Find<JDText>("TextTips");

		// Fires every second, but OnCountDown does nothing unless _D_ActCalendar is shown.
		EventRemover.AddTimePassSecondEvent(OnCountDown);
		_btnDraw.onClick.AddListener(OnDraw);
		_btnDrawAll.onClick.AddListener(OnDrawAll);
		_btnAddDrawCount.onClick.AddListener(OnGift);
		_btnShop.onClick.AddListener(OnShop);
		_btnGift.onClick.AddListener(OnShowReward);
		_btnHelp.onClick.AddListener(() => {
            DialogManager.Show<_D_Tips_HelpDesc>()
            .OnShow(_helpType, _btnHelp.transform.position, 
            Direction.Down, 350f);
        });
        EventRemover.AddEvent(EventCenter.Instance.Act2114Draw, ()=>
        {
            ActInfo_2114 info2114 =  ActInfo_2114.Instance;
            if (info2114 == null || !info2114.IsDuration())
            {
                return;
            }
            if (info2114.ActInfo.round == 2 && info2114.ActInfo.drawCount == 0)
            {
                // The flag is set before OnShow below, so the map switches to special mode at
                // once.
                _showSpecialLineMap = true;
                _Scheduler.Instance.PerformWithDelay(0.5f, () =>
                {
                    // The delayed dialog opens only if the calendar is still shown 0.5 s later.
                    if (!DialogManager.IsDialogShown<_D_ActCalendar>())
                    {
                        return;
                    }
                    DialogManager.Show<_D_Top_Act2114BestReward>().OnShow(72000, 1, () => {
                        _showSpecialLineMap = false;
                        ActInfo_2114 info =  ActInfo_2114.Instance;
                        if (info == null || !info.IsDuration())
                        {
                            return;
                        }
                        // The callback clears the flag first, so this redraw shows the normal map.
                        _starMap.RefreshPoint(info.ActInfo.round, info.ActInfo.pool_get_detail, _showSpecialLineMap);
                    });
                });
            }
            OnShow();
        });
        // Keeps the draw counts current whenever bag items change.
        EventRemover.AddBufferedEvent(EventCenter.Instance.UpdatePlayerItem, RefreshBtns);
	}

	public override void OnShow()
	{
		ActInfo_2114 actInfo2114 = ActInfo_2114.Instance;
		if (actInfo2114 == null || !actInfo2114.IsDuration())
		{
			return;
		}
        _starMap.RefreshPoint(actInfo2114.ActInfo.round, actInfo2114.ActInfo.pool_get_detail, _showSpecialLineMap);
		RefreshBtns();
        OnCountDown(0);
	}

    void RefreshBtns()
    {
        ActInfo_2114 actInfo2114 = ActInfo_2114.Instance;
        if (actInfo2114 == null)
        {
            return;
        }
        // The label shows the full held count, while the draw-all count is capped so drawCount
        // plus it stays at 10: holding 7 with 6 draws done gives 4. Holding 0 gives 0 and disables
        // the button.
        int haveDrawCount = (int)Singleton<BagInfo>.Instance.GetItemCount(72001);
		_textHaveDrawCount.text = GLobal.NumFormat(haveDrawCount);
		if (haveDrawCount > 0 && (haveDrawCount + actInfo2114.ActInfo.drawCount) > 10)
		{
			haveDrawCount = 10 - actInfo2114.ActInfo.drawCount;
		}
		_textDrawAll.text = Lang.Get("探索{0}次", haveDrawCount);
		_btnDrawAll.interactable = haveDrawCount > 0;
        if (actInfo2114.ActInfo.round <= 1)
        {
            _textTips.text = Lang.Get("本轮探索全部完成后可获得超级奖励");
        }
        else
        {
            _textTips.text = Lang.Get("本轮每次探索可额外获得实验碎片，在商店中兑换奖励");
        }
    }

	void OnCountDown(long ts)
	{
        if (!DialogManager.IsDialogShown<_D_ActCalendar>())
        {
            return;
        }
        ActInfo_2114 info2114 =  ActInfo_2114.Instance;
        if (info2114 == null || !info2114.IsDuration())
        {
            return;
        }
        // While show_ts is in the future the countdown runs to show_ts; after it, LeftTime is
        // shown under the display-period label.
        if (info2114.ActInfo.show_ts > TimeManager.ServerTimestamp)
        {
            _textCountDown.text = Lang.Get("活动结束时间 {0}", GLobal.TimeFormat(info2114.ActInfo.show_ts - TimeManager.ServerTimestamp, true, true));
        }
        else
        {
            _textCountDown.text = Lang.Get("展示期结束时间 {0}", GLobal.TimeFormat(info2114.LeftTime, true, true));
        }
	}

	void OnDraw()
	{
		ActInfo_2114 actInfo2114 = ActInfo_2114.Instance;
		if (actInfo2114 == null)
		{
			return;
		}
		int drawCount = 1;
		// A single draw needs one item 72001.
		if (ItemHelper.IsCountEnough(72001, drawCount))
		{
			ActInfo_2114.Instance.Draw(drawCount, null);
		}
        else
        {
            Alert.Ok(Lang.Get("构芯指令数量不足"), null);
        }
	}

	void OnDrawAll()
	{
		ActInfo_2114 actInfo2114 = ActInfo_2114.Instance;
		if (actInfo2114 == null)
		{
			return;
		}
		int haveDrawCount = (int)Singleton<BagInfo>.Instance.GetItemCount(72001);
		// With none held, answering yes closes the prompt and opens the gift dialog.
		if (haveDrawCount <= 0)
		{
			_AlertYesNo alert = Alert.YesNo(Lang.Get("当前没有探索次数，是否购买？"));
			alert.SetYesCallback(() =>
			{
				alert.Close();
				OnGift();
			});
			return;
		}
		// Same cap as RefreshBtns, then the count is checked again before drawing.
		if (haveDrawCount > 0 && (haveDrawCount + actInfo2114.ActInfo.drawCount) > 10)
		{
			haveDrawCount = 10 - actInfo2114.ActInfo.drawCount;
		}
		if (ItemHelper.IsCountEnough(72001, haveDrawCount))
		{
			ActInfo_2114.Instance.Draw(haveDrawCount, null);
		}
        else
        {
            Alert.Ok(Lang.Get("构芯指令数量不足"), null);
        }
	}

	void OnGift()
	{
		DialogManager.Show<_D_Top_2114BuyGift>().OnShow();
	}

	void OnShop()
	{
		DialogManager.Show<_D_Top_2114Shop>().OnShow();
	}

	void OnShowReward()
	{
		ActInfo_2114 actInfo2114 = ActInfo_2114.Instance;
		if (actInfo2114 == null || !actInfo2114.IsDuration())
		{
			return;
		}
		// The reward list shown is the one for the current round.
		DialogManager.Show<_D_Top_Act2114RewardList>().OnShow(actInfo2114.ActInfo.round);
	}
}
