/*
 * A row for one league member. Refresh shows the level, name, power, online status and an optional
 * office title, all coloured by the quality of the member's chief rank. The office text and the
 * yes and no buttons may be absent from the prefab, so they are null-checked. Tapping the row
 * opens the player info dialog with a P_Chat built from the stored member and the current league's
 * id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _LeagueMemberItem : ListItem
{
	public P_LeagueMember Info { get; private set; }

	private Text _textLv;
	private Text _textName;
	private Text _textPower;
	private Text _textOffice;
	private Text _textStatus;

	private Button _btnYes;
	private Button _btnNo;
    private Button _btnPlayerInfo;

	public override void OnCreate()
	{
		_textLv = transform.FindText("Busy/TextLv");
		_textName = transform.FindText("Busy/TextName");
		_textPower = transform.FindText("Busy/TextPower");
		// The false flag lets these lookups come back null, which is why later uses check for
		// null.
		_textOffice = transform.FindText("Busy/TextOffice", false);
		_textStatus = transform.FindText("Busy/TextStatus");
		
		_btnYes = transform.FindButton("Busy/BtnYes", false);
		_btnNo = transform.FindButton("Busy/BtnNo", false);
        _btnPlayerInfo = transform.FindButton("Busy", false);

        if (_btnPlayerInfo != null)
        {
            _btnPlayerInfo.onClick.AddListener(() =>
                {
                    // Info is read at click time, so the dialog shows whichever member the last
                    // Refresh bound to this row.
                    P_Chat player = new P_Chat() { uname = this.Info.uname, uid = this.Info.uid, ustate = Singleton<LeagueInfo>.Instance.Info.id,
                        ulevel = Info.ulevel };
                    DialogManager.Show<_D_CheckPlayerInfo>().OnShow(player);
                });
        }
	}

	public void Refresh(P_LeagueMember info, bool showYesBtn, bool showNoBtn)
	{
		Info = info;
		//头衔
		Color _ability = _ColorConfig.GetQuaColor(Cfg.ChiefRights.GetChiefQua(info.uchief));
		_textLv.text = Lang.Get("Lv.{0}", info.ulevel);
		_textLv.color = _ability;

		_textName.text = info.uname;
		_textName.color = _ability;
		_textPower.text = info.upower_history.ToString() ?? "";
		_textPower.color = _ability;

		// _ts is the number of seconds since logout, and a logout_ts of 0 means the member is
		// online. For example, 200000 seconds gives "2" days+, while under 86400 seconds the
		// offline label gets an empty day part.
		long _ts = TimeManager.ServerTimestamp - info.logout_ts;
		_textStatus.text = info.logout_ts == 0 ? "<Color=#00ff00>" + Lang.Get("在线") + "</Color>" :  
			Lang.Get("离线 {0}", _ts > 24 * 3600 ? Lang.Get("{0}天+", _ts / (24 * 3600)) : "");
		
		if(_btnYes != null)
		{
			_btnYes.gameObject.SetActive(showYesBtn);
		}
		if(_btnNo != null)
		{
			_btnNo.gameObject.SetActive(showNoBtn);
		}
		
		if(_textOffice != null)
		{
			_textOffice.text = GameText.GetChiefName(info.uchief);
			_textOffice.color = _ability;
		}
	}

	public void SetYesBtnCallback(Action callback)
	{
		// A null callback is allowed; the click then does nothing.
		UguiExtension.SetListener(_btnYes.onClick, () =>{
			if (callback != null) callback();
		});
	}

	public void SetNoBtnCallback(Action callback)
	{
		UguiExtension.SetListener(_btnNo.onClick, () =>{
            if (callback != null) callback();
        });
	}
}
