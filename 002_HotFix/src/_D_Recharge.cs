/*
 * Five Unity dialogs that read player state from singletons and apply server results to local
 * state. The recharge dialog switches between two tab views and draws a VIP progress banner from
 * shop experience and VIP config. The reconnaissance dialog lets the player raise the spy level by
 * up to three above a tech level, then sends an RPC and deducts the returned costs. The reinforce
 * dialog lists a planet's defense units, using a separate data source for the event area. A help
 * dialog fills in rule text, and a reward dialog plays a DOTween sequence that moves a box and
 * reveals cards, with an option to draw again.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Full-screen dialog with two registered tabs and a banner showing VIP level and experience
/// progress.
/// </summary>
public class _D_Recharge : DialogWithTabs {
	Button _btnTab1;
	Button _btnTab2;
	public _RechargeTab1 _tab1;
	public _RechargeTab2 _tab2;
	Text _vipText;
	Slider _slider;
	Text _progressText;
	Text _tipText;
	int _maxLv;   //最大vip等级
	/// <summary>
	/// Used as the slider denominator and progress target once the player is at the top VIP level.
	/// </summary>
	int _sumExp; //蹭级总共所需经验
	public override	 bool IsFullScreen()
	{
		return true;
	}
	//初始化引用
	protected override void InitRef () {
		_btnTab1 = cuh.Button("Btn_Tab1");
		_btnTab2 = cuh.Button("Btn_Tab2");
		_tab1 = cuh.Transform("Tab_1").gameObject.AddBehaviour<_RechargeTab1>();
		_tab2 = cuh.Transform("Tab_2").gameObject.AddBehaviour<_RechargeTab2>();
		_vipText = transform.Find<JDText>("Banner/VIP",true);
		_slider = transform.Find<Slider>("Banner/Slider",true);
		_progressText = transform.Find<JDText>("Banner/Slider/TextProgress",true);
		_tipText = transform.Find<JDText>("Banner/TextTip",true);
        
    }
	//添加监听事件
	void IniLisener()
	{
		// Refreshes the banner on every VIP shop update. It refreshes the second tab only while it
		// is selected, at index 1, so a hidden tab is not rebuilt.
		EventCenter.Instance.UpdateVipShop.AddListener(()=>{
			ShowVipInfo();
			if(GetCurrentTabIndex()==1)
			{
				_tab2.OnShow();
			}
		});
	}
	//初始化数据
	void InitData()
	{
		_maxLv = Cfg.Vip.MaxVip();
		_sumExp = Cfg.Vip.GetSumExp();
	}
	//初始化控件
	protected override void OnCreate () {
		base.OnCreate();
		// The listener's index check depends on _tab2 being the second tab registered.
		RegisterTab(_tab1,_btnTab1);
		RegisterTab(_tab2,_btnTab2);
		helpType = HelpType.Recharge;
		// Runs before the listener is added, so _sumExp is already set when a shop update first
		// calls ShowVipInfo.
		InitData();
        IniLisener();
	}
	/// <summary>
	/// The default of -1 opens the first tab; any other value goes straight to SwitchTab.
	/// </summary>
	public void OnShow(int tabIndex = -1) {
		if (tabIndex == -1) {
			SwitchTab (0);
		} else {
			SwitchTab (tabIndex);
		}
		ShowVipInfo();
	}
	//显示VIP信息
	void ShowVipInfo()
	{
		int currentExp = Uinfo.Instance.VipShop.GetShopInfo().shop_exp;
		int currentLv = Uinfo.Instance.VipShop.GetShopInfo().shop_level;   
		_vipText.text = "V"+currentLv.ToString();
        // Two-digit levels get tighter letter spacing and move 4 units right. For example, "V9"
        // uses spacing 0 at x 174, while "V12" uses -18 at x 178.
        if (currentLv < 10)
        {
            _vipText.GetComponent<EffectTextSpacing>()._textSpacing = 0;
            _vipText.rectTransform.localPosition = new Vector3(174, 18, 0);
        }
        else
        {
            _vipText.rectTransform.localPosition = new Vector3(178, 18, 0);
            _vipText.GetComponent<EffectTextSpacing>()._textSpacing = -18;
        }
		int nextLv = Cfg.Vip.GetNextLv(currentExp);  //如果返回负数,表示已达到顶级VIP
		if(nextLv<0)
		{
            _tipText.text = Lang.Get("您已达到最大VIP等级");
            _progressText.text = currentExp.ToString()+"/"+_sumExp.ToString();
            // Float division keeps the fraction; with 1500 of 3000 total experience the slider
            // shows 0.5.
            _slider.value = (float)currentExp/(float)_sumExp;
		}
		else
		{
			// Example: currentExp 300, nextLv 3 and GetExp(3) 500 give needExp 200, text "300/500"
			// and slider 0.6.
			int nextExp = Cfg.Vip.GetExp(nextLv);
			int needExp = nextExp - currentExp;
            _tipText.text = string.Format(Lang.Get("充值{0}氪晶可升级为VIP{1}"),needExp,nextLv);
            _progressText.text = currentExp.ToString()+"/"+nextExp.ToString();
            _slider.value = (float)currentExp/(float)nextExp;
		}
	}
	//获取选中状态精灵
	public override Sprite GetSelectSprite()
	{
		return JDResources.Load<Sprite>("Button/btn_489");
	}
	//获取非选中状态精灵
	public override Sprite GetUnSelectSprite()
	{
		return JDResources.Load<Sprite>("Button/btn_490");
	}
}

/// <summary>
/// 侦察
/// </summary>
public class _D_Reconnaissance : Dialog
{
    public override DialogDestroyPattern DestroyPattern
    {
        get
        {
            return DialogDestroyPattern.None;
        }
    }
    float _ringRotate;
    Image _imgRing;
    Button _btnRLv;
    Button _btnLLv;
    Button _btnDo;
    Text _txtLv;
    Text _txtLv2;
    Text _txtTitle;
    Text _txtResCost;
    Text _lvText;
    /// <summary>
    /// Colour the floating level label is reset to before each pop animation.
    /// </summary>
    Color _defaultLvColor;

    protected override void InitRef()
    {
        _imgRing = cuh.Get<Image>("_imgRing");
        _btnRLv = cuh.Get<Button>("_btnRLv");
        _btnLLv = cuh.Get<Button>("_btnLLv");
        _btnDo = cuh.Get<Button>("_btnDo");
        _txtLv = cuh.Get<Text>("_txtLv");
        _lvText = cuh.Get<Text>("Text_lv");
        _txtLv2 = cuh.Get<Text>("_txtLv2");
        _txtTitle = cuh.Get<Text>("_txtTitle");
        _txtResCost = cuh.Get<Text>("_txtResCost");
        _defaultLvColor = new Color(0 ,1f, 0.4f, 1f);
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    /// <summary>
    /// Checks energy (as counted by GetResNumWithWell) against the computed cost. If it is short,
    /// it opens the jump-confirm dialog with the resource type and required amount, and blocks the
    /// send.
    /// </summary>
    bool CheckRes()
    {
        if (Uinfo.Instance.Res.GetResNumWithWell(ResType.Energy) < _costEng)
        {
            DialogManager.Show<_D_JumpConfirm>().DoRes(ResType.Energy, _costEng);
            return false;
        }
        return true;
    }

    P_WorldUnitInfo _planet;
    protected override void OnCreate()
    {
        CleanUI();
        // Shared by the closures below. The mail listener stores any new mail of type 171 or 172,
        // and the click handler clears it before sending. This way only mail that arrives after
        // the click is shown once the response comes back.
        P_Mail info = null;
        AddEvent<P_Mail>(EventCenter.Instance.NewMail, (mail) =>
        {
            if (mail.mtype == 171 || mail.mtype == 172)
                info = mail;
        });
        _btnDo.onClick.AddListener(() =>
        {
            if (CheckRes() == false)
                return;
            // Also requires enough of item id 10 to cover the currency cost of the chosen level.
            if (ItemHelper.IsCountEnough(10, _costMoney) == false)
                return;
            info = null;

            // Sends the planet id and the level offset above the default (0 to 3) rather than the
            // absolute level.
            Rpc.Send<P_ReconnaissanceBack>("spyEnemy", Json.ToJsonString(_planet.planet_id, _chosenLv - _defaultLv), (data) =>
            {
                // The response lists the energy items spent; each is subtracted locally, followed
                // by the gold.
                P_Item6[] energyItems = GlobalUtils.ParseItem6(data.energy);
                for (int i = 0; i < energyItems.Length; i++)
                {
                    Uinfo.Instance.Res.AddRes((ResType)energyItems[i].id, -energyItems[i].count);
                }
                Uinfo.Instance.Player.AddGold(-data.gold);
                Close();
                if (info != null)
                {
                    DialogManager.Show<_D_Top_Email>().OnShow(info);
                }
            });
        });

        // Both arrows pass the candidate level to SetLv, which ignores values outside the allowed
        // range.
        _btnLLv.onClick.AddListener(() =>
        {
            SetLv(_chosenLv - 1);
        });
        _btnRLv.onClick.AddListener(() =>
        {
            SetLv(_chosenLv + 1);
        });
    }

    /// <summary>
    /// Resets text, costs and buttons, and rereads the base level from tech 10000. The left arrow
    /// starts hidden because the chosen level equals the default. The action button stays hidden
    /// until OnShow supplies a target planet.
    /// </summary>
    void CleanUI()
    {
        _txtResCost.text = "";
        _txtTitle.text = "";
        _txtLv.text = "";

        _btnDo.gameObject.SetActive(false);
        _btnLLv.gameObject.SetActive(false);
        _btnRLv.gameObject.SetActive(true);

        _txtLv2.gameObject.SetActive(false);

        _costList.Clear();
        _defaultLv = Uinfo.Instance.Tech.GetCurrentTechLv(10000);
        _chosenLv = _defaultLv;
        _costEng = 0;
        _costMoney = 0;
    }
    public void OnShow(P_WorldUnitInfo planet)
    {
        CleanUI();
        _planet = planet;
        _txtTitle.text = string.Format(Lang.Get("侦察目标 <Color=#ff9900ff>[{0}] Lv.{1} {2}</Color>"),
            _planet.League.name, _planet.land_lv, _planet.planet_name);
        // The energy cost depends only on the target's land level, not on the chosen spy level.
        _costEng = GetEngCost(_planet.land_lv);
        SetLv(_defaultLv);
        _btnDo.gameObject.SetActive(true);
    }
    /// <summary>
    /// Below level 10 the cost is linear; from 10 it is cubic and truncated. Level 5 costs 500,
    /// level 9 costs 900, level 10 costs 1200, and level 12 costs 2073 (1.2 × 1728).
    /// </summary>
    int GetEngCost(int land_lv)
    {
        if (land_lv < 10)
        {
            return land_lv * 100;
        }
        else
        {
            return (int)(1.2 * Mathf.Pow(land_lv, 3));
        }
    }
    /// <summary>
    /// Accepts only levels from _defaultLv to _defaultLv + 3; anything else returns with nothing
    /// changed.
    /// </summary>
    void SetLv(int lv)
    {
        if (lv < _defaultLv)
        {
            return;
        }
        if (lv > _defaultLv + 3)
        {
            return;
        }
        _chosenLv = lv;
        _txtLv.text = _chosenLv.ToString();
        // Two-digit-plus levels from 20 upward shift the label 11 units further left.
        if (_chosenLv >= 20)
        {
            _lvText.transform.localPosition = new Vector3(-47, -14, 0);
        }
        else
        {
            _lvText.transform.localPosition = new Vector3(-36, -14, 0);
        }

        // The offset is always 0 to 3 after the range check, matching the four CostMoney entries.
        // For example, with default 5 and level 7 the index is 2, giving 30.
        _costMoney = CostMoney[lv - _defaultLv];
        _txtResCost.text = string.Format(Lang.Get("<Color=#66ff66ff>消耗能源 x{0}</Color>   <Color=#ffcc00ff>消耗氪晶 x{1}</Color>"), _costEng, _costMoney);
        // Kills any running pop so that quick arrow clicks restart the animation from a fresh
        // state instead of stacking tweens.
        if (_doSeq != null)
        {
            _doSeq.Kill(false);
            _txtLv2.DOKill(false);
        }
        _txtLv2.text = _txtLv.text;
        _txtLv2.gameObject.SetActive(true);
        _txtLv2.transform.localScale = Vector3.one;
        _txtLv2.color = _defaultLvColor;
        var _doTime = 0.6f;
        // The first callback starts a 0.6 s fade that runs alongside the 0.6 s scale to 2.5, and
        // the label is hidden when the scale ends.
        _doSeq = DOTween.Sequence()
            .AppendCallback(() =>
            {
                _txtLv2.DOFade(0, _doTime);
            })
            .Append(_txtLv2.transform.DOScale(2.5f, _doTime))
            .AppendCallback(() =>
            {
                _txtLv2.gameObject.SetActive(false);
            });
        CheckLvRL();
    }
    Sequence _doSeq;
    /// <summary>
    /// Shows each arrow only while a step in its direction stays within the allowed range.
    /// </summary>
    void CheckLvRL()
    {
        if (_chosenLv > _defaultLv)
        {
            _btnLLv.gameObject.SetActive(true);
        }
        else
        {
            _btnLLv.gameObject.SetActive(false);
        }

        if (_chosenLv < _defaultLv + 3)
        {
            _btnRLv.gameObject.SetActive(true);
        }
        else
        {
            _btnRLv.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Currency cost for each offset above the default level, indexed 0 to 3.
    /// </summary>
    static int[] CostMoney = { 0, 10, 30, 100 };
    Dictionary<int, int> _costList = new Dictionary<int, int>();
    int _defaultLv;
    int _chosenLv;
    int _costEng;
    int _costMoney;

    /// <summary>
    /// Each frame subtracts deltaTime / 0.033 degrees from the ring's z angle. That is about one
    /// degree per frame at 30 fps, or roughly 30 degrees per second clockwise at any frame rate.
    /// </summary>
    public override void Update()
    {
        var _r = _imgRing.transform.localRotation.eulerAngles;
        _imgRing.transform.localRotation = Quaternion.Euler(0, 0, _r.z + Time.deltaTime / 0.033f * -1);
    }
}

/// <summary>
/// Response of the spy RPC: energy is an item string parsed with ParseItem6, and gold is the amount
/// deducted.
/// </summary>
[Serializable]
class P_ReconnaissanceBack
{
    public string energy;
    public int gold;
}

/// <summary>
/// 增援（星球）
/// </summary>
public class _D_Reinforce : Dialog {
	Image _imgBase;
    _StateFlag _imgState;
	Text _txtName;
	Text _txtInfo;
	Button _btnGoReinForce;
    GameObject _objTxtSub;
    GameObject _objTips;

	P_WorldUnitInfo _info;
	ListView _listView;
	Button _closeBtn;
    /// <summary>
    /// Garrison count, capacity and planet captured when data arrives, then handed to the fleet
    /// dialog.
    /// </summary>
    int _p_count;
    int _p_maxCount;
    P_WorldUnitInfo _p_info;

    protected override void InitRef()
    {
        _imgBase = transform.Find<Image>("Main/Main/Inf/ImageBase", true);
        _imgState = new _StateFlag(transform.Find<RectTransform>("Main/Main/Inf/ImageState", true));
        _txtName = transform.Find<Text>("Main/Main/Inf/TextLvAndName", true);
        _txtInfo = transform.Find<Text>("Main/Main/Inf/TextInfo", true);
        _btnGoReinForce = transform.Find<Button>("Main/Button/ChangeAcc",true);
        _objTxtSub = transform.Find("Main/Button/Text").gameObject;
        _objTips = transform.Find("Main/TextTips").gameObject;

        var _trSView = transform.Find("Main/Main/ScrollView");

        _listView = ListView.Create<_ReinForceTeamItem>(_trSView);
        _closeBtn = transform.Find<Button>("CloseButton", true);

        // Passes the current garrison count and capacity to the fleet action dialog, then closes
        // this one.
        _btnGoReinForce.onClick.SetListener(() =>
        {
            DialogManager.Show<_D_FleetAction_base>().OnShowReinForce(_p_info,_p_count, _p_maxCount);
            Close();
        });
    }
    public override bool IsFullScreen()
    {
        return false;
    }
    protected override void OnCreate()
    {
        // On push opcode 2015, it reloads only if a planet is shown and that planet has a positive
        // cqr_uid.
        EventCenter.Instance.Push.AddListener((opcode, data) =>
        {
            if (opcode == 2015)
            {
                if (_info != null)
                {
                    if (_info.cqr_uid > 0)
                    {
                        OnShow(_info);
                    }
                }
            }
        });
        _closeBtn.onClick.AddListener(Close);
    }
    public void OnShow(P_WorldUnitInfo info)
    {
        // Hidden until data arrives; RefreshUI then shows it only if there is room left.
        _btnGoReinForce.gameObject.SetActive(false);
        _info = info;
        _imgBase.sprite = WorldUtils.GetPlanetIcon(_info);
        _imgState.SetState(_info.state, false, default(Color) ,22);
        
        _txtName.text = string.Format(Lang.Get("Lv.{0} {1}"), _info.land_lv, _info.planet_name2);
        // Both branches fill the same fields, sort units by id, rebuild the list and total the
        // soldiers; only the data source differs.
        if (_info.IsIn2108Area())
        {
            //活动的规则不一样，走特别的逻辑
            _objTips.SetActive(false);

            ActInfo_2108.Instance.GetCopyBaseDefenceInfo(_info.planet_id, _info.land_type, (data) =>
            {
                _p_info = info;
                _p_count = data.all_def_info.Count;
                _p_maxCount = data.def_num;

                // In-place ascending sort by id using a subtraction comparator.
                data.all_def_info.Sort((a, b) => { return a.id - b.id; });
                int soldier = 0;
                _listView.Clear();
                for (int i = 0; i < data.all_def_info.Count; i++)
                {
                    P_2108DefenceUnit unit = data.all_def_info[i];
                    soldier += unit.soldier;
                    // In the event area, each item receives a callback that reruns OnShow to
                    // reload the list.
                    _listView.AddItem<_ReinForceTeamItem>().OnShow(unit, () => { OnShow(_info); });
                }

                RefreshUI(soldier);
            });
        }
        else
        {
            _objTips.SetActive(true);
            Singleton<ShipYardInfo>.Instance.GetAllDefenseUnitInfo(_info.cqr_uid, _info.land_type, (data) =>
            {
                P_DefenseInfo _datainfo;
                // The player's own planet reads one cached set of defense units; any other owner
                // reads a second set.
                if (_info.cqr_uid == User.Uid)
                {
                    _datainfo = Singleton<ShipYardInfo>.Instance.GetDefenseUnits();
                }
                else
                {
                    _datainfo = Singleton<ShipYardInfo>.Instance.GetOtherDefenseUnits();
                }


                _p_info = info;
                _p_count = _datainfo.all_defense_units.Count;
                _p_maxCount = _datainfo.defense_units_num;

                _datainfo.all_defense_units.Sort((a, b) => { return a.id - b.id; });
                int soldier = 0;
                _listView.Clear();
                for (int i = 0; i < _datainfo.all_defense_units.Count; i++)
                {
                    P_DefenseUnit unit = _datainfo.all_defense_units[i];
                    soldier += unit.soldier;
                    _listView.AddItem<_ReinForceTeamItem>().OnShow(unit);
                }

                RefreshUI(soldier);
            });
        }
    }
    void RefreshUI(int soldier)
    {
        string pos = WorldPositionCul.PlanetId_to_WorldPos_String(_info.planet_id);
        // The count is red once the garrison is full and green otherwise. For example, 3/3 is red
        // and hides the reinforce button, while 2/3 is green and shows it.
        _txtInfo.text = string.Format(Lang.Get("坐标：<Color={4}>{0}</Color>\n可驻防舰队：<Color={5}>{1}</Color>/{2}\n当前总兵力：{3}"),
            pos, _p_count, _p_maxCount, soldier, "#ffffff", _p_count >= _p_maxCount ? "#ff0000" : "#00ff00");

        _btnGoReinForce.gameObject.SetActive(_p_count < _p_maxCount);
        _objTxtSub.SetActive(_p_count >= _p_maxCount);
    }
}

//氪晶聚宝盆处开始页面
public class _D_RemainActKrHelp : Dialog {
    Text _title;
    Text _textDesc1;
    Button ok;
    Button _closeBtn;
    public override bool IsFullScreen()
	{
		return false;
	}
	/// <summary>
	/// Both the close button and the confirm button simply close the dialog.
	/// </summary>
	protected override void OnCreate () {
        _closeBtn.onClick.AddListener(Close);
        ok.onClick.AddListener(Close);
	}
	public void OnShow(string desc)
	{
        _title.text = Lang.Get("氪晶聚宝盆");
        // Opens with a blank line and inserts the caller's text as the fifth numbered rule.
        _textDesc1.text = "\n" + string.Format(Lang.Get("1、将氪晶投入聚宝盆并且等待一定时间后即可获得额外的氪晶回报。\n" +
        "2、氪晶投资的上下限以及回报倍率完全由发起该功能的玩家的“氪晶聚宝盆”的遗迹等级决定。\n" +
        "3、聚宝盆功能唯一，多个玩家发动聚宝盆功能时，您只能享受第一个玩家的作用给您的效果。\n" +
        "4、您可以通过界面上的“撤销”按钮撤销当次聚宝盆功能，撤销将返还您之前投资的所有氪晶，并且使您可以受到其他玩家重新释放的聚宝盆的影响。\n" +
        "5、{0}"), desc);
    }

    protected override void InitRef() {
        _title = transform.FindText("introduce/Title", true);
        _textDesc1 = transform.FindText("introduce/Content/Desc/view/Text", true);
            _closeBtn = transform.Find<Button>("CloseButton", true);
        ok = transform.Find<Button>("introduce/Btn_ok", true);

    }
}

/// <summary>
/// Shows the results of a draw: the box flies in, then each card pops out. A card flips to the
/// obtained item when that item differs from the one first displayed.
/// </summary>
public class _D_RemainBoxReward : Dialog
{
    #region for remain
    GameObject _box;                        //宝箱         
    Text _reopenText;                   //再来一次Text
    Button _reOpenBox;                   //再来一次按钮   
    Text _buyPrice;                     //再来一次价格
    GameObject _btns;                      //左右键
    float _boxToPosTime;                //宝箱飞行到指定坐标的时间
    Vector3 _boxEndPos;                 //宝箱结束时应该在的位置
    Vector3 _boxStartPos;               //宝箱开始时的位置
    Button _finishAnim;
    /// <summary>
    /// Each renderer's original sorting order under the box, captured once so canvas offsets can be
    /// reapplied without stacking.
    /// </summary>
    List<int> _renderOrder;
    RewardBoxAnim _anim;

    bool _init;
    /// <summary>
    /// Single sequence that drives the box move and every card tween; Close and FinishAnim test or
    /// complete it.
    /// </summary>
    Sequence _totalseq;
    CardPos _cardPos;
    ListView _listView;
    P_Item[] _prizesForshow;
    P_Item[] _prizesGet;
    int _drawId;
    int _costKr;
    int _drawOneCost;
    int _drawTenCost;
    RectTransform _inf;
    Text _haveNum;
    protected override void InitRef()
    {
        _finishAnim = this.Find<Button>("Btn_jumpAnim");
        _reopenText = this.Find<Text>("Btns/ReOpen/Text_reopen");
        _anim = transform.Find("BoxEffect").gameObject.AddBehaviour<RewardBoxAnim>();
        _haveNum = this.Find<Text>("Inf/Text_num");
        _buyPrice = this.Find<Text>("Btns/ReOpen/Price2/Text_price");
        _reOpenBox = this.Find<Button>("Btns/ReOpen");
        _box = this.Find<Transform>("BoxEffect").gameObject;

        _btns = this.Find<Transform>("Btns").gameObject;
        _inf = transform.Find<RectTransform>("Inf", true);

    }
    protected override void OnCreate()
    {
        // The single and ten-draw prices come from config by attribute name.
        _drawOneCost = Cfg.FuncAttr.GetIntAttrByName("remain_extract_gold");
        _drawTenCost = Cfg.FuncAttr.GetIntAttrByName("remain_extract_gold_ten");
        _boxToPosTime = 1;
        _boxEndPos = new Vector3(0, -300, 0);
        _boxStartPos = new Vector3(-230, -400, 0);
        _cardPos = new CardPos(4, 170, 195);
        _renderOrder = new List<int>(8);

        var _trItems = transform.Find<RectTransform>("Rewards", true);
        _listView = ListView.Create<RemainItem>(null, _trItems, null);

        _reOpenBox.onClick.AddListener(() =>
        {
            // A redraw needs enough of item id 10 and requests as many draws as were just shown,
            // then replays the dialog with the new results.
            if (ItemHelper.IsCountEnough(10, _costKr))
              Singleton<RemainShopInfo>.Instance.ExtractRemain(2,_prizesForshow.Length, _costKr , (rewards) => {
                  OnShow(_drawId, rewards);
              });
        });
        // Gold updates refresh the displayed count only while the dialog is visible.
        EventCenter.Instance.UpdateGold.AddListener(() =>
        {
            if (IsShowing)
            {
                RefreshKrNum();
            }
        });
        _finishAnim.onClick.AddListener(FinishAnim);
    }
    public void OnShow(int drawId,P_ExtractRemain data)
    {
        _drawId = drawId;
        _btns.SetActive(false);
        Refresh(data);
    }
    /// <summary>
    /// Restores render order, parses shown and obtained items, sets the price and clears old cards.
    /// It then completes the previous sequence without firing its callbacks before building a new
    /// one, so stale callbacks never run.
    /// </summary>
    private void Refresh(P_ExtractRemain data)
    {
        SetBoxEffectOrder();
        _prizesForshow = GlobalUtils.ParseItem(data.get_for_show);
        _prizesGet = GlobalUtils.ParseItem(data.get_remain);
        SetReopenPrice();
        ClearView();
        _totalseq.Complete(false);
        _totalseq = DOTween.Sequence();
        BoxMoveAnim();
        DrawCardShowAnim();
        RefreshKrNum();
    }
    //刷新氪晶显示
    void RefreshKrNum()
    {
        _haveNum.text = "x" + GLobal.NumFormat(Singleton<BagInfo>.Instance.GetItemCount(10));
        // The background width follows the text width plus 60 units of padding, at a height of 40.
        _inf.sizeDelta = new Vector2(_haveNum.preferredWidth + 60, 40);
    }
    //刷新UI
    void ClearView()
    {
        _listView.Clear();
        _anim.SetBoxClose(0);
    }
    public void FinishAnim()
    {
        // Completing with callbacks also runs the final callback, so the buttons appear when the
        // animation is skipped.
        _totalseq.Complete(true);//提前完成动画
        _anim.SetBoxOpen();
    }

    public override void Close()
    {
        // While the animation plays, the first Close only skips it; a second Close closes the
        // dialog.
        if (_totalseq.IsPlaying())
        {
            FinishAnim();
            return;
        }
        base.Close();
    }

    //宝箱从上往下移动动画    
    void BoxMoveAnim()
    {
        _box.transform.localPosition = _boxStartPos;
        _btns.SetActive(false);
        // The box-opening effect starts when the move begins, and a 1 s pause follows the move
        // before any card appears.
        Tween _move = _box.transform.DOLocalMove(_boxEndPos, _boxToPosTime).OnStart(() =>
        {
            _anim.OpenBox(0);
        });
        _totalseq.Append(_move).AppendInterval(1);//延时1秒
    }
    public override bool IsFullScreen ()
	{
		return true;
	}
    
    //设置再来一次按钮上的价格
    void SetReopenPrice()
    {
        // Only 1-draw or 10-draw results offer a redraw. For any other count the button hides, and
        // _costKr keeps its earlier value.
        _reopenText.text = string.Format(Lang.Get("再抽{0}次"), _prizesForshow.Length);

        if(_prizesForshow.Length == 1)
        {
            _reOpenBox.gameObject.SetActive(true);
            _costKr = _drawOneCost;
        }
        else if(_prizesForshow.Length == 10)
        {
            _reOpenBox.gameObject.SetActive(true);
            _costKr =  _drawTenCost;
        }
        else
        {
            _reOpenBox.gameObject.SetActive(false);
           
        }
        _buyPrice.text =_costKr.ToString(); 

    }

    void DrawCardShowAnim()
    {
        // Each card's tweens are appended in turn, so the cards reveal one after another, and the
        // buttons show only after the last one.
        for (int i = 0; i < _prizesForshow.Length; i++)
        {
            int j = i;
            ShowReward(j);

        }
        _totalseq.AppendCallback(() =>
        {
            _btns.SetActive(true);
        });
    }

    void ShowReward(int i)
    {
        RemainItem card = _listView.AddItem<RemainItem>();
        Transform t = card.Refresh(_prizesForshow[i]);
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.zero;
        t.localEulerAngles = Vector3.zero;
        Tween rotate = t.DORotate(new Vector3(0, 360, 0), 0.4f, RotateMode.FastBeyond360);
        Tween upScale = t.DOScale(new Vector3(1.5f, 1.5f, 1), 0.3f);
        Game.Instance.AudioManager.PlaySound(AudioType.SFX, 81, 1f, 0f, 0f, 1f, true);
        Tween dowmScale = null;
        Tween backRotate = null;
        Tween showRoatet = null;
        // When the displayed item differs from the obtained one, the card turns to -90° after 0.2
        // s. It then snaps to 90°, swaps to the real item and turns back to 0°, so the change
        // happens while the card is edge-on.
        if (_prizesForshow[i].id != _prizesGet[i].id)
        {
            backRotate = t.DORotate(new Vector3(0, -90, 0), 0.1f, RotateMode.FastBeyond360).SetDelay(0.2f).OnComplete(() =>
            {
                t.localEulerAngles = new Vector3(0, 90, 0);
                card.Refresh(_prizesGet[i]);
            });
            showRoatet = t.DORotate(new Vector3(0, 0, 0), 0.1f, RotateMode.FastBeyond360);
            dowmScale = t.DOScale(new Vector3(1f, 1f, 1), 0.3f).SetDelay(0.2f);
        }
        else
        {
            dowmScale = t.DOScale(new Vector3(1f, 1f, 1), 0.3f);
        }
        // The final slot depends on both the total card count and this card's index.
        Vector3 pos = _cardPos.Get(_prizesForshow.Length, i);
        Tween move = t.DOLocalMove(pos, 0.3f);
        // The spin and enlarge play together, then any flip steps, then the shrink plays together
        // with the move to the card's slot.
        _totalseq.Append(rotate).Join(upScale).Append(backRotate).Append(showRoatet).Append(dowmScale).Join(move); //旋转加上下移动动画
    }

    /// <summary>
    /// The first call records every renderer's original order; later calls add the current canvas
    /// order to those saved values. For example, an original 3 with canvas 100 becomes 103, and
    /// with canvas 120 it becomes 123 rather than 126.
    /// </summary>
    public void SetBoxEffectOrder()
    {
        if (_init)
        {
            for (int i = 0; i < _box.GetComponentsInChildren<Renderer>(true).Length; i++)
            {
                _box.GetComponentsInChildren<Renderer>(true)[i].sortingOrder = _renderOrder[i] + Canvas.sortingOrder;
            }
        }
        else
        {
            for (int i = 0; i < _box.GetComponentsInChildren<Renderer>(true).Length; i++)
            {
                Renderer temp = _box.GetComponentsInChildren<Renderer>(true)[i];
                _renderOrder.Add(temp.sortingOrder);
                temp.sortingOrder = _renderOrder[i] + Canvas.sortingOrder;
            }
            _init = true;
        }
    }

    #endregion
}
