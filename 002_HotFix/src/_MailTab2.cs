/*
 * Shows scout reports, either from a mail or from a bare spy payload. Successful reports fill a
 * scrolling view of optional sections, each turned on only when its payload field is present.
 * Failed or other scout mails show the mail's text instead and parse a location from its params.
 * Both show paths first place the bottom mask and size the viewport to the gap below the title.
 * _info, _spyMail and _cid are shared state: the show methods set them and the re-scout buttons
 * read them. Re-scouting looks up the map unit at _cid and jumps to the world only if that unit
 * still belongs to the target.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text.RegularExpressions;

public class _MailTab2 : MailTab
{
	private Text _textMetal;
	private Text _textCrystal;
	private Text _textEnergy;
	private Text _textSoldierNum;
	private Text _soldierTitle;
	private Text _textPower;
	private JDText _textTitle;
	private Text _textTitleResult;
	private JDText _textContent;
    private GameObject _failView;
    private GameObject _successView;
    private RectTransform _successContent;
    private JDText _textKeyNum;
    
    private GameObject _resObj;
    private GameObject _soldierObj;
    private GameObject _mainShipObj;
    private GameObject _defenseShipObj;
    private GameObject _2109KeyObj;
    
    private Button _btnDelOneEmail;
    private Button _btnDelOneEmail2;
    private Button _btnReScout;
    private Button _btnReScout2;
    private Button _btnShare;
    private GameObject _BtnDeleShare;
	private RectTransform _mask_Bottom;
	private RectTransform _viewRect;
	/// <summary>
	/// _info is set only in OnShow. _spyMail is set on the success path or by OnShowScout.
	/// </summary>
	P_Mail _info;
	P_SpyMail _spyMail;
	/// <summary>
	/// This is the target's castle id, and 0 means no known location. Both re-scout handlers do
	/// nothing while it is 0.
	/// </summary>
	int _cid;
	
	private _MailScoutShip _mainShip;          //航空母船
    private _MailScoutDefShip _defenseShip;    //防御
    private _MailSpyInfoNote _mailSpyInfoNote; //侦察雷达塔/科研站信息

	public _MailTab2 (Transform trans) : base (trans)
    {
        _mainShip = new _MailScoutShip (transform.Find<Transform> ("SuccessView/Viewport/Content/03"));
        _defenseShip = new _MailScoutDefShip (transform.Find<Transform> ("SuccessView/Viewport/Content/04"));
        _mailSpyInfoNote = new _MailSpyInfoNote (transform.Find<Transform> ("SuccessView/Viewport/Content/05"));
        
		_textMetal = transform.Find<Text>("SuccessView/Viewport/Content/01/Text_res/Text_metal");
		_textCrystal = transform.Find<Text>("SuccessView/Viewport/Content/01/Text_res/Text_crystal");
		_textEnergy = transform.Find<Text>("SuccessView/Viewport/Content/01/Text_res/Text_energy");
		_textSoldierNum = transform.Find<Text>("SuccessView/Viewport/Content/02/Text_soldier");
		_soldierTitle =transform.Find<Text>("SuccessView/Viewport/Content/02/Title");
		_textPower = transform.Find<Text>("SuccessView/Viewport/Content/02/Text_power");
		_textTitle = transform.Find<JDText>("Text_title");
		_textTitleResult = transform.Find<Text>("FailView/view/Text_title");
		_textContent = transform.Find<JDText>("FailView/view/Text_content");
		_failView = transform.Find<Transform>("FailView").gameObject;
		_successView = transform.Find<Transform>("SuccessView").gameObject;
		
		_viewRect = transform.Find<RectTransform>("SuccessView/Viewport");
		_mask_Bottom =transform.Find<RectTransform>("Mask_Bottom");
        //内容
		_successContent = transform.Find<RectTransform>("SuccessView/Viewport/Content");
		_resObj = transform.Find<Transform>("SuccessView/Viewport/Content/01").gameObject;
		_soldierObj = transform.Find<Transform>("SuccessView/Viewport/Content/02").gameObject;
		_mainShipObj = transform.Find<Transform>("SuccessView/Viewport/Content/03").gameObject;
		_defenseShipObj = transform.Find<Transform>("SuccessView/Viewport/Content/04").gameObject;
		
        _btnDelOneEmail = transform.Find<Button>("FailView/Btn/Btn_dele1");
        _btnDelOneEmail2 = transform.Find<Button>("BtnDele/Btn_dele2");
        _btnReScout = transform.Find<Button>("FailView/Btn/Btn_ReScout");
        _btnReScout2 = transform.Find<Button>("BtnDele/Btn_reScout");
        _btnShare = transform.Find<Button>("BtnDele/Btn_share");
        _BtnDeleShare = transform.Find<Transform>("BtnDele").gameObject;
        _2109KeyObj = transform.Find("SuccessView/Viewport/Content/06").gameObject;
		_textKeyNum = transform.Find<JDText>("SuccessView/Viewport/Content/06/Text_key");
		
        _btnDelOneEmail.onClick.AddListener(EventCenter.Instance.DeleteCurrentMail.Broadcast);
        _btnDelOneEmail2.onClick.AddListener(EventCenter.Instance.DeleteCurrentMail.Broadcast);
        // The fail-view button targets the mail's sender uid. In that case _cid was parsed from
        // the mail params by GetCid.
        _btnReScout.onClick.AddListener(() => {
            if (_cid != 0)
            {
                var uid = _info.from_uid;
                ReScout(uid);
            }

        });
        // This button sits in the BtnDele bar, which is shown only on the success path. Its target
        // is the enemy uid from the spy payload.
        _btnReScout2.onClick.AddListener(() => {
            if (_cid != 0 && _spyMail != null)
            {
                var uid = _spyMail.enemy_info.uid;
                ReScout(uid);
            }

        });

        _btnShare.onClick.AddListener(() => {
            // Sharing passes only the mail id.
            IShareToChat.CreatShareInfo(ShareType.ScoutMail).ShareOnClick(_info.mid);
        });
    }
    
	public override void OnShow(P_Mail info)
	{
		_info = info;
		// The mask is placed first because the viewport height is measured from the title down to
		// the mask. For example, with the title at local y 600 and the mask at 205, the viewport
		// becomes 395 tall.
		_mask_Bottom.anchoredPosition = new Vector2 (0, 205);
		var height = _textTitle.rectTransform.localPosition.y - _mask_Bottom.localPosition.y;
		_viewRect.sizeDelta = new Vector2 (_viewRect.sizeDelta.x, height);
		//侦察成功 171	侦察失败 172
		if(info.mtype == MailType.ScoutSuccess)
		{
			_spyMail = info.spyMail;
			SetScoutSuccessUI();
			_BtnDeleShare.SetActive(true);
			// The layout is rebuilt immediately so that the content size reflects the sections
			// just toggled on or off.
			LayoutRebuilder.ForceRebuildLayoutImmediate(_successContent);
		}
		else
		{
			SetScoutedUI();
			_BtnDeleShare.SetActive(false);
		}
    }
    
    public void OnShowScout(P_SpyMail spyMail)
    {
        _spyMail = spyMail;
        // The mask sits lower here because the delete/share bar is not shown for a bare payload.
        _mask_Bottom.anchoredPosition = new Vector2(0, 136);
        var height = _textTitle.rectTransform.localPosition.y - _mask_Bottom.localPosition.y;
        _viewRect.sizeDelta = new Vector2(_viewRect.sizeDelta.x, height);
        SetScoutSuccessUI();
        _BtnDeleShare.SetActive(false);
    }
    
    void SetScoutSuccessUI()
	{
		InitObjActive();
		// Each success render starts with the content scrolled back to the top.
		_successContent.localPosition = Vector3.zero;
		var leagueID = _spyMail.enemy_info.league_id;
		var enemyLevel = _spyMail.enemy_info.ulevel;
		var enemyName = _spyMail.enemy_info.uname;
		// The name gets the league name in brackets when the league is known, and otherwise stays
		// the bare enemy name.
		var displayName = Singleton<ServerLeagueList>.Instance.CheckLeagueExist(leagueID) ?
			Lang.Get("[{0}]{1}", Singleton<ServerLeagueList>.Instance.GetLeagueName(leagueID), enemyName)
			: enemyName;
		_cid = _spyMail.enemy_info.castle_id;
		_textTitle.gameObject.SetActive(true);
		var baseName = GameText.GetBaseName(_spyMail.enemy_info.base_type);
		// With castle id 0 the title has no coordinates. Otherwise the coordinates come from the
		// castle id, and the format places the base name at index 4.
		if (_cid == 0)
		{
			_textTitle.text = string.Format(Lang.Get("对 <Color=#ff9900ff>Lv.{0} {1}的{2}</Color> 侦察，结果如下"), enemyLevel, displayName, baseName);
		}
		else
		{
			var pos = GLobal.GetCoordByCastleId(_spyMail.enemy_info.castle_id);
			_textTitle.text = string.Format(Lang.Get("对<Color=#ff9900ff>Lv.{0} {1}的{4}[{2},{3}]</Color>侦察，结果如下"), enemyLevel, displayName, pos.x, pos.y, baseName);
		}
        SetScoutToWorld(_textTitle);
        _textTitleResult.text = Lang.Get("侦察成功");
        
        if (_spyMail.res != null)
        {
	        _resObj.SetActive(true);
			// Negative resource counts are clamped to 0 before formatting.
			_textMetal.text = GLobal.NumFormat (_spyMail.res.num_metal< 0 ? 0:_spyMail.res.num_metal);
			_textCrystal.text = GLobal.NumFormat (_spyMail.res.num_crystal < 0 ? 0:_spyMail.res.num_crystal);
			_textEnergy.text = GLobal.NumFormat (_spyMail.res.num_energy < 0 ? 0:_spyMail.res.num_energy);    
        }
        else
        {
        	_resObj.SetActive(false);
        }
        
        // A soldier value of -1 means the section is absent. yard_shield uses the same -1 sentinel
        // below.
        if(_spyMail.soldier != -1)
        {
	        _soldierObj.SetActive(true);
	        long curSoldierNum = _spyMail.soldier;
	        _soldierTitle.text = string.Format(Lang.Get("{0}基地信息"), GameText.GetBaseName(_spyMail.enemy_info.base_type));
	        _textSoldierNum.text = string.Format(Lang.Get("兵营总兵力为：{0}"), GLobal.NumFormat (curSoldierNum));
	        _textPower.text = string.Format(Lang.Get("战力：{0}"), GlobalUtils.NumFormatPower(_spyMail.fight));
		}
		else
		{
			_soldierObj.SetActive(false);
		}
		
        if (_spyMail.ship != null)
        {
	        _mainShipObj.SetActive(true);
            _mainShip.RefreshShipList(_spyMail);
        }
        else
        {
        	 _mainShipObj.SetActive(false);
        }
        
        // The defense section shows if any one of shield, defense ships or defense units is
        // present.
        if (_spyMail.yard_shield !=-1 || _spyMail.def_ship != null || _spyMail.def_units != null)
        {
	        _defenseShipObj.SetActive(true);
            _defenseShip.RefreshShipList(_spyMail.yard_shield, _spyMail, _spyMail.def_units);
        }
        else
        {
            _defenseShipObj.SetActive(false);
        }
        
        // The key section appears only for a positive count.
        if (_spyMail.act_2109_secret_key > 0)
        {
            _2109KeyObj.SetActive(true);
            _textKeyNum.text = Lang.Get("基地存放密钥{0}枚", _spyMail.act_2109_secret_key);
        }
        else
        {
            _2109KeyObj.SetActive(false);
        }

        // This is called on every success render, after InitObjActive hid the note.
        _mailSpyInfoNote.Show(_spyMail);
	}
	
	void SetScoutedUI()
	{
		// The fail path hides the success view and header title and shows the mail's own title and
		// body.
		_failView.SetActive(true);
		_successView.SetActive(false);
		_textTitle.gameObject.SetActive(false);
		_textTitleResult.text = _info.InTitle;
		_textContent.text = _info.InDesc;
		SetScoutToWorld(_textContent);
		// Here _cid comes from the mail params, which enables the fail-view re-scout button when a
		// location was found.
		_cid = GetCid(_info.@params);
		// Only ScoutFailed offers re-scouting. Other non-success scout mails get the fail view
		// without the button.
		if(_info.mtype == MailType.ScoutFailed)
		{
			_btnReScout.gameObject.SetActive(true);
		}else
		{
			_btnReScout.gameObject.SetActive(false);
		}
	}

    void InitObjActive()
	{
		// Resets the toggled sections before a success render. The resource and key sections are
		// set explicitly later in SetScoutSuccessUI.
		_failView.SetActive(false);
		_successView.SetActive(true);
		
        _mailSpyInfoNote.SetVisible(false);
		_soldierObj.SetActive(false);
		_mainShipObj.SetActive(false);
		_defenseShipObj.SetActive(false);
	}
	
	private int GetCid (string content)
    {
        var pos = Vector2.zero;
        // Matches every "[x,y]" pair and keeps the numbers of the last match. For example,
        // "...[12,34]" gives (12,34), which converts to a planet id. With no match it returns 0.
        var pattern = @"\[([0-9]+),([0-9]+)\]";
        Regex reg = new Regex(pattern, RegexOptions.IgnoreCase);
        if (reg.Matches(content).Count > 0)
        {
            foreach (Match match in reg.Matches(content))
            {
                pos.x = Convert.ToSingle(match.Groups[1].Value);
                pos.y = Convert.ToSingle(match.Groups[2].Value);
            }
            return pos.ToPlanetID();
        }
        return 0;
    }

	private string GetName (string content)
	{
	    var name = string.Empty;
	    // Captures the text after a '$' or '&' up to the next '['. The last match wins, and with
	    // no match it returns an empty string.
	    var pattern = @"[\$&]([^$&]+)\[";
	    Regex reg = new Regex (pattern, RegexOptions.IgnoreCase);
	    if (reg.Matches (content).Count > 0)
	    {
			foreach (Match match in reg.Matches (content))
			{
				name = match.Groups[1].Value;
			}
	    }
	    
	    return name;
	}
	
	/// <summary>
	/// This is the unit found by ReScout, kept so that ShowScout can open the dialog with it after
	/// the jump.
	/// </summary>
	P_WorldUnitInfo _energyPosInfo;
    void ShowScout()
    {
        DialogManager.Show<_D_Reconnaissance>().OnShow(_energyPosInfo);
    }

    void ReScout(int uid)
    {
		// This is an asynchronous lookup of the map tile at _cid. When the first unit's occupant
		// uid equals the target, it closes the dialogs and queues ShowScout and the target
		// position. If the current scene is not World, it also switches there and skips the normal
		// world-enter step.
		WorldNetwork.Inst.getLocalMapByPos(_cid, false, (l, a) =>
		{
			if (l.Count > 0)
			{
				_energyPosInfo = l[0];
				if (uid == _energyPosInfo.cqr_uid)
				{
					DialogManager.CloseAllDialog();
					WorldTrigger.Inst.SetAcAfterJump(ShowScout);
					WorldTrigger.Inst.SetNextTargetPos(_cid);
		            if (_GameSceneManager.Instance.CurrentScene.Name != "World")
		            {
						WorldTrigger.Inst.SkipWorldEnter();
		                _GameSceneManager.Instance.SwitchScene("World");
		            }
				}
				else
				{
					// A different occupant and an empty result both show an alert. The empty case
					// appends a period to the same text.
					Alert.Ok(Lang.Get("目标已逃离，无法继续侦察"));
				}
			}
			else
			{
				Alert.Ok(Lang.Get("目标已逃离，无法继续侦察") + ".");
			}
		});
    }
    
    void SetScoutToWorld(JDText jumpText)
    {
    	// Coordinate hyperlinks in the given text are routed to the shared coordinate callback.
    	jumpText.SetHyperlinkCallback(_HyperLinkCallback.CoordCallback);
    }
}
