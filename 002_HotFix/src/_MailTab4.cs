/*
 * Shows one player-to-player mail: the received message and, when it answers an earlier mail, the
 * player's own original above it. OnShow resets state and requests the mail detail. The reply
 * arrives through the GetPrivateMailDetail event, which fills both panels, resizes them and may
 * start auto translation. Translation is a toggle driven by _rawText2 and _mailTranslating2: a
 * press either requests a translation, whose result returns through TranslateUserMail, or restores
 * the original text. The block button and the block and unblock events keep the block label in
 * step with the blacklist.
 */
using System.Globalization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class _MailTab4 : MailTab
{
	private RectTransform _originMail;

	private RectTransform _receiveMail;

	private Image _imaHead1;

	private Text _textContent1;

	private Text _textTime1;

	private Image _imaHead2;

	private Text _textContent2;

	private Text _textTime2;

	private Text _textUser2;

	private Button _transBtn2;

	private Button _btnReMail;

	private Button _btnDelOneEmail;

	/// <summary>
	/// Mail currently shown; the detail and translation handlers compare its mid with the event's
	/// and ignore results for other mails.
	/// </summary>
	private P_Mail _info;

	/// <summary>
	/// Detail from the server. It stays null until the detail event arrives, and the translate and
	/// block buttons do nothing before then.
	/// </summary>
	private P_PrivateMailDetial _data;

	private string _from_uname;

	private int _ustate;

	/// <summary>
	/// Size of the original-mail panel as laid out in the prefab; both panels fall back to it and
	/// keep its width when they grow.
	/// </summary>
	private Vector2 _oriSize;

	private VerticalLayoutGroup _ver;

	private Tween[] _tween;

	private string _langCode;

	private bool _enableTrans;

	/// <summary>
	/// True while a translation request is pending; translate presses are ignored until the result
	/// event clears it.
	/// </summary>
	private bool _mailTranslating2;

	/// <summary>
	/// True when the received panel shows the untranslated text. It flips as soon as a translation
	/// is requested, not when the result arrives.
	/// </summary>
	private bool _rawText2;

	private Text _transNote2;

	private Text _blockText;

	private Button _btnBlock;

	public _MailTab4(Transform trans) : base(trans)
	{
		_originMail = transform.Find<RectTransform>("Content/Mail_01");
		_receiveMail = transform.Find<RectTransform>("Content/Mail_02");
		// Read before any resize, so the stored size is the unmodified prefab size.
		_oriSize = _originMail.sizeDelta;
		_imaHead1 = transform.Find<Image>("Content/Mail_01/Img_head");
		_textContent1 = transform.Find<Text>("Content/Mail_01/Text_content");
		_textTime1 = transform.Find<Text>("Content/Mail_01/Text_time");
		_imaHead2 = transform.Find<Image>("Content/Mail_02/Img_head");
		_textContent2 = transform.Find<Text>("Content/Mail_02/Text_content");
		_textTime2 = transform.Find<Text>("Content/Mail_02/Text_time");
		_textUser2 = transform.Find<Text>("Content/Mail_02/Text_name");
		_btnReMail = transform.Find<Button>("Content/Btns/Btn_remail");
		_btnDelOneEmail = transform.Find<Button>("Content/Btns/Btn_dele");
		_transBtn2 = transform.Find<Button>("Content/Mail_02/Btn_translate");
		_transNote2 = transform.Find<Text>("Content/Mail_02/Text_transNote");
		_blockText = transform.Find<Text>("Content/Btns/Btn_block/Text");
		_btnBlock = transform.Find<Button>("Content/Btns/Btn_block");
		_ver = transform.Find<VerticalLayoutGroup>("Content");
		InitListerner();
	}

	public void InitListerner()
	{
		_tween = new Tween[2];
		_enableTrans = GlobalUtils.GetIsOversea();
		_langCode = LangManager.GetCurrentLangCode();
		_btnReMail.onClick.AddListener(delegate
		{
			// Replying is gated by the user_lv of TalkLimit row 5; below that level only an alert
			// is shown.
			int user_lv = Cfg.TalkLimit.GetData(5).user_lv;
			if (Uinfo.Instance.Player.Info.ulevel < user_lv)
			{
				Alert.Ok(string.Format(Lang.Get("需要指挥官{0}级才能发送消息"), user_lv));
			}
			else
			{
				DialogManager.Show<_D_Tips_SendMail>().OnShow(_info.from_uid, _from_uname, _ustate, _info.mid);
			}
		});
		// Deletion is not done here; the broadcast leaves it to whatever listens for
		// DeleteCurrentMail.
		_btnDelOneEmail.onClick.AddListener(EventCenter.Instance.DeleteCurrentMail.Broadcast);
		_transBtn2.onClick.AddListener(delegate
		{
			if (_data != null)
			{
				SetRecvMail();
			}
		});
		_btnBlock.onClick.AddListener(BlockMsg);
	}

	protected override void InitEventListener()
	{
		base.InitEventListener();
		// Each listener added here has a matching removal in ClearEventListener; adding one
		// without the other would leave a handler on the shared EventCenter.
		EventCenter.Instance.GetPrivateMailDetail.AddListener(OnGetPrivateMailEvent);
		EventCenter.Instance.TranslateUserMail.AddListener(OnTranslateUserMailEvent);
		EventCenter.Instance.UnblockChatUid.AddListener(OnUnblockChatUidEvent);
		EventCenter.Instance.BlockChatUid.AddListener(OnBlockChatUidEvent);
	}

	protected override void ClearEventListener()
	{
		base.ClearEventListener();
		EventCenter.Instance.GetPrivateMailDetail.RemoveListener(OnGetPrivateMailEvent);
		EventCenter.Instance.TranslateUserMail.RemoveListener(OnTranslateUserMailEvent);
		EventCenter.Instance.UnblockChatUid.RemoveListener(OnUnblockChatUidEvent);
		EventCenter.Instance.BlockChatUid.RemoveListener(OnBlockChatUidEvent);
	}

	public override void OnShow(P_Mail info)
	{
		_info = info;
		_mailTranslating2 = false;
		_rawText2 = true;
		_transBtn2.gameObject.SetActive(_enableTrans);
		_transNote2.gameObject.SetActive(_enableTrans);
		if (_enableTrans)
		{
			_transNote2.text = Lang.Get("原文");
		}
		// The original-mail panel is shown only for replies (reply_mid nonzero); its content is
		// filled later from the detail event.
		if (info.reply_mid != 0)
		{
			_originMail.gameObject.SetActive(value: true);
		}
		else
		{
			_originMail.gameObject.SetActive(value: false);
		}
		// Clearing first keeps the previous mail's text from showing while the new detail request
		// is outstanding.
		ClearUI();
		Uinfo.Instance.Mail.GetPrivateMail(info.mid);
	}

	private void OnGetPrivateMailEvent(int mid, P_PrivateMailDetial data)
	{
		if (_info.mid != mid)
		{
			return;
		}
		_data = data;
		_ustate = data.ustate;
		string leagueName = Singleton<ServerLeagueList>.Instance.GetLeagueName(_ustate);
		_from_uname = data.uname;
		string leagueColor = _ColorConfig.GetLeagueColor(data.ustate);
		_textUser2.text = Lang.Get("<Color={2}>[{0}]</Color> <Color=#00ff99ff>Lv.{3} {1}</Color>", leagueName, _from_uname, leagueColor, _data.ulevel);
		_textContent2.text = _info.InDesc;
		_imaHead2.sprite = Cfg.Role.GetHeadIcon(data.uphoto);
		_textTime2.text = $"[{TimeManager.ToServerDateTime(_info.ts).ToString(CultureInfo.CurrentCulture)}]";
		if (_info.reply_mid != 0)
		{
			// For a reply, the upper panel uses the player's own avatar, text built from the mail
			// type and params, and the original mail's mail_ts.
			_imaHead1.sprite = Cfg.Role.GetHeadIcon(Uinfo.Instance.Player.Info.uphoto);
			_textContent1.text = Cfg.Mail.GetMailInDesc(_info.mtype, data.mail_params);
			_textTime1.text = $"[{TimeManager.ToServerDateTime(data.mail_ts).ToString(CultureInfo.CurrentCulture)}]";
		}
		// Auto translation goes through the same toggle as the button, so it takes effect only
		// while _rawText2 is still true, as OnShow leaves it.
		if (_enableTrans && Cfg.Lang.BothAutoTrans(data.lang, _langCode))
		{
			SetRecvMail();
		}
		// Sizes are computed after all texts are set because they read preferredHeight; the layout
		// rebuild comes last.
		SetOriMailSize();
		SetRecvMailSize();
		TriggerLayout();
		RefreshBlock();
	}

	/// <summary>
	/// Example: starting raw, the first press sets _rawText2 false and requests a translation. A
	/// later press sets it true, restores InDesc and shows the original-text note.
	/// </summary>
	private void SetRecvMail()
	{
		if (!_mailTranslating2)
		{
			if (_rawText2)
			{
				_rawText2 = !_rawText2;
				TransRecvMail();
				return;
			}
			_rawText2 = !_rawText2;
			_textContent2.text = _info.InDesc;
			_transNote2.text = Lang.Get("原文");
			SetRecvMailSize();
			TriggerLayout();
		}
	}

	private void TransRecvMail()
	{
		_mailTranslating2 = true;
		StartTranslateAnim(_transBtn2, 1);
		Uinfo.Instance.Mail.TranslateOneMail(_info.mid, _langCode);
	}

	private void OnTranslateUserMailEvent(int mid, P_TransMsg transMsg)
	{
		if (_info.mid != mid)
		{
			return;
		}
		// A null result only clears the pending flag. The text stays raw while _rawText2 stays
		// false, so the next press takes the restore branch.
		if (transMsg == null)
		{
			_mailTranslating2 = false;
			return;
		}
		if (!_rawText2)
		{
			_mailTranslating2 = false;
			_textContent2.text = transMsg.trans;
			// The note names the source language when one is given, otherwise a generic
			// auto-translate label.
			if (!string.IsNullOrEmpty(transMsg.source))
			{
				_transNote2.text = Cfg.Lang.GetName(transMsg.source);
			}
			else
			{
				_transNote2.text = string.Format(Lang.Get("自动翻译"));
			}
			StopTranslateAnim(1);
			SetRecvMailSize();
			TriggerLayout();
		}
	}

	private void SetOriMailSize()
	{
		// Example: a preferredHeight of 150 exceeds 112, so the panel becomes 150 + 198 = 348 high
		// at the prefab width. At 112 or less it returns to the prefab size.
		float preferredHeight = _textContent1.preferredHeight;
		if (preferredHeight > 112f)
		{
			_originMail.sizeDelta = new Vector2(_oriSize.x, preferredHeight + 198f);
		}
		else
		{
			_originMail.sizeDelta = _oriSize;
		}
	}

	private void SetRecvMailSize()
	{
		float preferredHeight = _textContent2.preferredHeight;
		if (preferredHeight > 112f)
		{
			_receiveMail.sizeDelta = new Vector2(_oriSize.x, preferredHeight + 198f);
		}
		else
		{
			_receiveMail.sizeDelta = _oriSize;
		}
	}

	private void TriggerLayout()
	{
		// Turning the VerticalLayoutGroup off and on marks its layout for rebuild, so the panels
		// are restacked at their new sizes.
		_ver.enabled = false;
		_ver.enabled = true;
	}

	private void ClearUI()
	{
		_textUser2.text = string.Empty;
		_textContent2.text = string.Empty;
		_textContent1.text = string.Empty;
	}

	private void StartTranslateAnim(Button transBtn, int index)
	{
		// Two full turns over 5 seconds, after which the completion callback sets the rotation
		// back to zero. The index picks the _tween slot; only slot 1 is used here.
		_tween[index] = transBtn.transform.DOLocalRotate(new Vector3(0f, 0f, -720f), 5f, RotateMode.FastBeyond360).OnComplete(delegate
		{
			transBtn.transform.localEulerAngles = Vector3.zero;
		});
	}

	private void StopTranslateAnim(int index)
	{
		if (_tween[index] != null && _tween[index].IsPlaying())
		{
			// Completing with callbacks jumps to the end and runs the reset, so the icon stops
			// upright.
			_tween[index].Complete(withCallbacks: true);
		}
	}

	private void RefreshBlock()
	{
		if (Uinfo.Instance.BlackList.IsBlocked(_info.from_uid))
		{
			_blockText.text = Lang.Get("取消拉黑");
		}
		else
		{
			_blockText.text = Lang.Get("拉黑/举报");
		}
	}

	private void BlockMsg()
	{
		// A new block entry copies its fields from _data, so nothing happens before the detail
		// arrives.
		if (_data == null)
		{
			return;
		}
		P_Block blockInfoByUid = Uinfo.Instance.BlackList.GetBlockInfoByUid(_info.from_uid);
		// If the sender is already blocked, the stored entry is unblocked. The label is not
		// changed here; RefreshBlock runs when the UnblockChatUid or BlockChatUid event fires.
		if (blockInfoByUid != null)
		{
			Uinfo.Instance.BlackList.UnblockChatUid(blockInfoByUid);
			return;
		}
		P_Block block = new P_Block();
		block.buid = _info.from_uid;
		block.uname = _data.uname;
		block.ulevel = _data.ulevel;
		block.ustate = _data.ustate;
		block.uphoto = _data.uphoto;
		Uinfo.Instance.BlackList.BlockChatUid(block);
	}

	private void OnUnblockChatUidEvent()
	{
		RefreshBlock();
	}

	private void OnBlockChatUidEvent()
	{
		RefreshBlock();
	}
}
