/*
 * Player planet page that adds a send-mail button, shown only for ai_npc_type 0, and always opens
 * in the detail view.
 */
using UnityEngine;
using UnityEngine.UI;

public class _PlanetPage_player : _PlanetPage {

	//发送邮件按钮
	private Button 					_sendMail;

	public override void Init(GameObject obj, _D_Top_Star a) {
		base.Init(obj, a);
		_sendMail = UI.Get<Button>("_sendMail");
	}

	private void SendMail() {
		// The level threshold comes from TalkLimit entry 5; a player below it gets an alert
		// instead of the mail dialog.
		int ulevel = Cfg.TalkLimit.GetData(5).user_lv;
		if (Uinfo.Instance.Player.Info.ulevel < ulevel) {
			Alert.Ok(string.Format(Lang.Get("需要指挥官{0}级才能发送消息"), ulevel));
			return;
		}
		DialogManager.Show<_D_Tips_SendMail>().OnShow(GetPlanetInfo());
	}

	public override void SetButtonClick (){
		base.SetButtonClick();

		if (_sendMail != null) {
			_sendMail.onClick.AddListener(SendMail);
		}
	}

	public override void SetFunction() {
		ShowDetail(true);
	}

	public override void RefreshInfoUI() {
		base.RefreshInfoUI();

		if (_sendMail != null) {
			// Re-evaluated on every refresh, because one page instance is reused for different
			// planets.
			_sendMail.gameObject.SetActive(GetPlanetInfo().ai_npc_type == 0);
		}
	}
}
