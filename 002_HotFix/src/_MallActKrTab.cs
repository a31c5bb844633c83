/*
 * Drives the investment tab in the mall dialog and reads the shared RemainActKrInfo singleton.
 * OnShow decides which buttons show from whether the player has invested and whether the reward
 * can be collected, then writes the terms and a countdown. It reruns whenever the RemainActKr
 * event fires. A per-second timer updates the countdown while the mall dialog is shown.
 */
using UnityEngine;
using UnityEngine.UI;
public class _MallActKrTab : TabViewBase
{
	private Text _time;

	private Text _desc;

	private Button _help;

	private Button _krIn;

	private Button _krOut;

	private Button _delete;

	private Text _deleteText;

	private Text _notice;

	public override void OnCreate()
	{
		_time = transform.Find<Text>("Text_time");
		_desc = transform.Find<Text>("Text_desc");
		_help = transform.Find<Button>("Btn_help");
		_krIn = transform.Find<Button>("Btns/Btn_krIn");
		_krOut = transform.Find<Button>("Btns/Btn_krOut");
		_delete = transform.Find<Button>("Btns/Btn_delete");
		_deleteText = transform.Find<Text>("Btns/Btn_delete/Text");
		_notice = transform.Find<Text>("Text_notice");
		EventCenter.Instance.RemainActKr.AddListener(OnShow);
		_delete.onClick.AddListener(delegate
		{
			string content = string.Empty;
			// The confirmation text depends on whether an investment exists, but both
			// confirmations call DeleteInvest.
			content = ((!Singleton<RemainActKrInfo>.Instance.Info.used) ? Lang.Get("确认删除该分页吗？") : Lang.Get("您已进行了投资，撤资将返还所有已投资氪晶，确定撤资吗？"));
			_AlertYesNo alert = Alert.YesNo(content);
			alert.SetYesCallback(delegate
			{
				alert.Close();
				Singleton<RemainActKrInfo>.Instance.DeleteInvest();
			});
		});
		_krIn.onClick.AddListener(delegate
		{
			DialogManager.Show<_D_ActKrChooseNum>().OnShow();
		});
		_krOut.onClick.AddListener(delegate
		{
			Singleton<RemainActKrInfo>.Instance.GetReturnGold();
		});
		// Registered once in OnCreate; the countdown updates only while _D_Mall is open.
		TimeManager.Instance.TimePassSecond += delegate(long ts)
		{
			if (DialogManager.IsDialogShown<_D_Mall>())
			{
				SetTs(ts);
			}
		};
	}

	public override void OnShow()
	{
		P_ActKr info = Singleton<RemainActKrInfo>.Instance.Info;
		// Three states: not invested shows delete and invest; invested with the reward available
		// shows only collect; invested otherwise shows the delete button under a different label.
		if (!info.used)
		{
			_notice.gameObject.SetActive(value: false);
			_delete.gameObject.SetActive(value: true);
			_deleteText.text = Lang.Get("删除");
			_krIn.gameObject.SetActive(value: true);
			_krOut.gameObject.SetActive(value: false);
		}
		else
		{
			_notice.gameObject.SetActive(value: false);
			if (Singleton<RemainActKrInfo>.Instance.RewardAvailable())
			{
				_krOut.gameObject.SetActive(value: true);
				_delete.gameObject.SetActive(value: false);
				_krIn.gameObject.SetActive(value: false);
			}
			else
			{
				_krOut.gameObject.SetActive(value: false);
				_delete.gameObject.SetActive(value: true);
				_deleteText.text = Lang.Get("撤资");
				_krIn.gameObject.SetActive(value: false);
			}
		}
		// rate is divided by 10000 to give the multiplier, and the period is whole days by integer
		// division. For example, rate 15000 shows 1.5 and a 259200-second span shows 3.
		_desc.text = string.Format(Lang.Get("本次聚宝盆功能由玩家<Color=#ffff33ff>{0}</Color>发起。\n投资额度为<Color=#ffff33ff>{1}-{2}</Color>之间，回报倍率为<Color=#ffff33ff>{3}</Color>倍，投资周期总计<Color=#ffff33ff>{4}</Color>天。"), info.user_name, info.invest_lower_limit, info.invest_upper_limit, info.rate / 10000f, (info.end_ts - info.start_ts) / 86400);
		if (info.used)
		{
			// The expected return is truncated to int: investing 200 at rate 15000 shows 1.5 * 200
			// = 300.
			_desc.text += Lang.Get("\n<Color=#00FF33FF>已投资：{0}氪晶</Color>\n<Color=#00FF33FF>结束可领：{1}氪晶</Color>", info.invest_gold, (int)(info.rate / 10000f * info.invest_gold));
		}
		// Set on each show, so the help dialog receives the description built just above,
		// including the invested lines.
		_help.SetListener(delegate
		{
			DialogManager.Show<_D_RemainActKrHelp>().OnShow(_desc.text);
		});
		SetTs(TimeManager.ServerTimestamp);
	}

	private void SetTs(long ts)
	{
		P_ActKr info = Singleton<RemainActKrInfo>.Instance.Info;
		if (!info.used)
		{
			// Before investing, the countdown runs to un_used_end_ts and is clamped at zero once
			// that time has passed.
			long investLeft = Mathf.Max(0, (int)(info.un_used_end_ts - ts));
			_time.text = string.Format(Lang.Get("倒计时:{0}"), GLobal.TimeFormat(investLeft));
			return;
		}
		long rewardLeft = Mathf.Max(0, (int)(info.end_ts - ts));
		// After investing, zero remaining time switches the label from the countdown to the
		// collect text.
		if (rewardLeft == 0)
		{
			_time.text = string.Format(Lang.Get("可领奖"));
		}
		else
		{
			_time.text = string.Format(Lang.Get("领奖倒计时:{0}"), GLobal.TimeFormat(rewardLeft));
		}
	}
}
