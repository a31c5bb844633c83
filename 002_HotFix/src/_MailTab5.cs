/*
 * Shows a star destroyer battle mail: a title and description from mail config, plus a detail list
 * handled by _MailStarDestroyerList. OnShow fetches the data for a mail id through a callback,
 * while OnShowStarDestroyer takes data already in hand with no mail behind it. Both hide the view
 * first and set button visibility from whether a mail exists.
 */
using UnityEngine;
using UnityEngine.UI;
public class _MailTab5 : MailTab
{
	private Text _title;

	private Text _content;

	private Button _btnShare;

	private Button _btnDelOneEmail;

	private P_Mail _pMail;

	private P_StarDestroyerMail _mailMail;

	private readonly _MailStarDestroyerList _mailInfoList;

	public _MailTab5(Transform trans)
		: base(trans)
	{
		_mailInfoList = new _MailStarDestroyerList(transform.Find<Transform>("FightInf"));
		_title = transform.Find<Text>("View/Text_title");
		_content = transform.Find<Text>("View/Text_content");
		_btnShare = transform.Find<Button>("FightInf/Btns/Btn_share");
		_btnDelOneEmail = transform.Find<Button>("FightInf/Btns/Btn_dele");
		InitListerner();
	}

	public void InitListerner()
	{
		_btnShare.onClick.AddListener(delegate
		{
			// Sharing uses the current mail's mid, so the buttons are hidden when _pMail is null.
			IShareToChat.CreatShareInfo(ShareType.StarDestroy).ShareOnClick(_pMail.mid);
		});
		_btnDelOneEmail.onClick.AddListener(delegate
		{
			EventCenter.Instance.DeleteCurrentMail.Broadcast();
		});
	}

	private void SetButtonState()
	{
		if (_pMail == null)
		{
			_btnDelOneEmail.gameObject.SetActive(value: false);
			_btnShare.gameObject.SetActive(value: false);
		}
		else
		{
			_btnDelOneEmail.gameObject.SetActive(value: true);
			_btnShare.gameObject.SetActive(value: true);
		}
	}

	public override void OnShow(P_Mail info)
	{
		_pMail = info;
		HideView();
		SetButtonState();
		// The content stays hidden until this callback delivers data, and RefreshUi then shows it.
		Uinfo.Instance.Mail.GetStarDestroyerMail(info.mid, 0, delegate(P_StarDestroyerMail data)
		{
			RefreshUi(data);
		});
	}

	public void OnShowStarDestroyer(P_StarDestroyerMail data)
	{
		// There is no mail record here, so share and delete are hidden; SetButtonState needs
		// _pMail cleared first.
		_pMail = null;
		HideView();
		SetButtonState();
		RefreshUi(data);
	}

	private void HideView()
	{
		_title.gameObject.SetActive(value: false);
		_content.gameObject.SetActive(value: false);
		_mailInfoList.SetVisible(visible: false);
	}

	private void RefreshUi(P_StarDestroyerMail data)
	{
		SetResultView(data);
		_mailInfoList.SetVisible(visible: true);
		_mailInfoList.Refresh(data);
	}

	private void SetResultView(P_StarDestroyerMail data)
	{
		_title.gameObject.SetActive(value: true);
		_content.gameObject.SetActive(value: true);
		string mailInDesc = Cfg.Mail.GetMailInDesc(data.mtype, data.mail_params);
		_title.text = Cfg.Mail.GetMailInTitle(data.mtype, data.mail_params);
		_content.text = mailInDesc;
		// Type 470 gets a green title and every other type a red one.
		if (data.mtype == 470)
		{
			_title.color = new Color(0f, 1f, 0.2f);
		}
		else
		{
			_title.color = new Color(1f, 0.2f, 0.2f);
		}
	}
}
