/*
 * A list row for a league the player may join. Refresh fills the text and shows exactly one of
 * three buttons: "under approval" if an application is already pending, "join" if the league needs
 * no approval, or "apply" otherwise. A full league disables the visible button. Both the join and
 * apply buttons call JoinInLeague, whose result picks between showing the pending state and
 * opening the country dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class _JoinLeagueItem : ListItem 
{
	private Text _textLvName;
	private Text _textPower;
	private Text _textCommander;
	private Text _textCount;
	private Text _textMainLang;

	private Button _btnApplication;
	private Button _btnJoinIn;
	private Button _btnUnderApproval;

	private _StateFlag _unionIcon;

	P_SimpleLeagueInfo _info;

	public override void OnCreate()
	{
		_textLvName = transform.FindText("TextName");
		_textPower = transform.FindText("TextPower");
		_textCommander = transform.FindText("TextCommander");
		_textCount = transform.FindText("TextCount");
		_textMainLang = transform.FindText("TextLang");

		_btnApplication = transform.FindButton("BtnApplication");
		_btnJoinIn = transform.FindButton("BtnJoinIn");
		_btnUnderApproval = transform.FindButton("BtnUnderApproval");

		_unionIcon = new _StateFlag(transform.Find("Image/Union"));

		_btnApplication.onClick.AddListener(JoinInLeague);
		_btnJoinIn.onClick.AddListener(JoinInLeague);
	}

	public void Refresh(P_SimpleLeagueInfo info)
	{
		_info = info;
		_textLvName.text = Lang.Get("Lv.{0} {1}", info.lv, info.name);
		_textPower.text = Lang.Get ("战力：{0}", 
			string.Format ("<Color=#66e0ff>{0}</Color>", GlobalUtils.NumFormatPower(info.power))); 
		_textCommander.text = Lang.Get("司令：{0}", 
			string.Format ("<Color=#66e0ff>{0}</Color>", info.commander_name));
		
		int _count = info.people_num;
		int _max = Cfg.State.GetMaxPopulation(info.lv);
		_textCount.text = string.Format ("{0}/{1}", _count, _max);

		_textMainLang.text = Cfg.State.GetLangName(info.language);

		// The quality index is the level divided by 5 and rounded up, then capped: level 12 gives
		// 2.4, which becomes 3, and level 5 gives 1.
		int _index = Mathf.CeilToInt(info.lv / 5f);
		if (_index > _ColorConfig.MaxQualityIndex) 
			{ _index = _ColorConfig.MaxQualityIndex; }
		_textLvName.color = _ColorConfig.GetQuaColor(_index);

		_unionIcon.SetState(info.id);
		// A non-zero apply flag means a request is already pending, and that state overrides the
		// approval mode.
		if (info.apply != 0)
		{
			_btnUnderApproval.gameObject.SetActive(true);
			_btnJoinIn.gameObject.SetActive(false);
			_btnApplication.gameObject.SetActive(false);
		}
		else
		{
			_btnUnderApproval.gameObject.SetActive(false);
			if (info.approve == 0)
			{
				_btnJoinIn.gameObject.SetActive(true);
				_btnApplication.gameObject.SetActive(false);
				// The button stays clickable only while members are below the cap: for example,
				// 29/30 is enabled and 30/30 is disabled.
				_btnJoinIn.interactable = (_count < _max);
			}
			else
			{
				_btnJoinIn.gameObject.SetActive(false);
				_btnApplication.gameObject.SetActive(true);
				_btnApplication.interactable = (_count < _max);
			}
		}
	}

	void JoinInLeague()
	{
		// A null result is treated as a request that now awaits approval. A non-null result means
		// the player joined, so league state is refreshed before the country dialog opens.
		Singleton<LeagueInfo>.Instance.JoinLeague(_info.id, (detail) =>
			{
				if (detail == null)
				{
					_btnUnderApproval.gameObject.SetActive(true);
					_btnJoinIn.gameObject.SetActive(false);
					_btnApplication.gameObject.SetActive(false);
				}
				else
				{
					Singleton<LeagueInfo>.Instance.RefreshStateGloryInfo(() =>
						{
							DialogManager.Show<_D_Country>().OnShow();
						});
				}
			}
		);
	}
}
