/*
 * Runs the league build dialog: a daily build that spends metal, crystal and energy for league
 * experience and personal merit, plus the league grade-up. OnShow picks the temporary-league panel
 * at level 0. Otherwise it shows the normal panel with an optional grade-up section and either the
 * build or the grade-up button, then refreshes the level info and the build cost. RefreshBuildCost
 * stores the next build's costs in _needMetal, _needCrystal and _needEnergy, which the build and
 * resource buttons read. Resource updates, league mission updates and each successful build or
 * upgrade call OnShow again, and it does nothing unless this dialog is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_CountryBuild : Dialog {
    _StateFlag _union;
    Text _textExp;
    Slider _sliderExp;
    Text _textLv;

    Text _textMetal;
    Text _textCrystal;
    Text _textEnergy;

    GameObject _redPointMetal;
    GameObject _redPointCrystal;
    GameObject _redPointEnergy;
    Button _btnMetal;
    Button _btnCrystal;
    Button _btnEnergy;

    GameObject _costMenu;
    GameObject _costEnergy;
    GameObject _freeMenu;
    GameObject _fullMenu;

    Text _textLeftBuildCount;
    Text _textPrize;

    Button _btnBuild;

    [SerializeField] Button _closeBtn;

    private Button _btnGradeUp;
    private Button _btnHelp;
    private JDText _textGradeUpDesc;

    private Button _btnGradeUp2;
    private JDText _textGradeUpDesc2;
    private Button _btnHelp2;

    _StateFlag _union2;
    GameObject _objTempLeaguePanel;
    GameObject _objNormalPanel;
    GameObject _objLeagueGradeUpPanel;

    /// <summary>
    /// Costs of the next build. RefreshBuildCost returns before assigning them when the daily count
    /// is full, and OnShow stops before RefreshBuildCost at level 0, so in those cases they keep
    /// their earlier values.
    /// </summary>
    int _needMetal;
    int _needCrystal;
    int _needEnergy;

    /// <summary>
    /// Set when a build starts with 11 builds left, the full daily count shown in the dialog. It is
    /// cleared after the build callback broadcasts RefreshStateReward.
    /// </summary>
    bool needBroadcast;

    /// <summary>
    /// Local position of the union flag, captured in InitUI before OnShow moves it.
    /// </summary>
    Vector3 _gradeUpUnionPos;

    public override DialogDestroyPattern DestroyPattern {
        get {
            return DialogDestroyPattern.Delay;
        }
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        // InitUI sets both flag icons once from the current league info. It must run before any
        // OnShow so that _gradeUpUnionPos holds the untouched position.
        InitUI();
/// 建设点击
        _btnBuild.onClick.AddListener(() => {

            // 每日建设次数检查
            if (Uinfo.Instance.DailyAction.CanStateBuild()) {
                // 资源检查
                ResType jumpType = ResType.Metal;
                // Resources are checked in the order metal, crystal, energy, and only the first
                // shortfall opens the jump dialog. When short of both crystal and energy, the
                // dialog opens for crystal with _needCrystal.
                bool resEnough = true;
                int jumpNeedRes = 0;
                if (Singleton<ResInfo>.Instance.TotalMetal < _needMetal) {
                    jumpType = ResType.Metal;
                    jumpNeedRes = _needMetal;
                    resEnough = false;
                }
                else if (Singleton<ResInfo>.Instance.TotalCrystal < _needCrystal) {
                    jumpType = ResType.Crystal;
                    jumpNeedRes = _needCrystal;
                    resEnough = false;
                }
                else if (Singleton<ResInfo>.Instance.TotalEnergy < _needEnergy) {
                    jumpType = ResType.Energy;
                    jumpNeedRes = _needEnergy;
                    resEnough = false;
                }

                if (!resEnough) {
                    DialogManager.Show<_D_JumpConfirm> ().DoRes (jumpType, jumpNeedRes);
                    return;
                }

                // 建设任务信息，特殊奖励提示
                if (Uinfo.Instance.DailyAction.GetLeftStateBuildCount() == 11) {
                    needBroadcast = true;
                }

                // The callback broadcasts the reward refresh if flagged, reports the gained
                // experience and merit, and redraws through OnShow. It then warns when the level
                // needs a grade-up, prompt 40 is enabled and experience has reached the level
                // requirement.
                Singleton<LeagueInfo>.Instance.LeagueBuild((int addedExp, int addedHonor) => {
					if (needBroadcast) {
						EventCenter.Instance.RefreshStateReward.Broadcast ();
						needBroadcast = false;
					}

					string leagueName = Singleton<LeagueInfo>.Instance.Info.name;
					if (addedExp > 0) {
						MessageManager.Show (Lang.Get ("{0}经验+{1}"), leagueName, addedExp);
					} 	
					if (addedHonor > 0) {
						MessageManager.Show (Lang.Get ("指挥官功勋+{1}"), leagueName, addedHonor);
					}

                    OnShow();

					// 提示晋升
					const int opcode = 40;
					bool needPrompt = Uinfo.Instance.Prompt.GetValue(opcode);

					P_LeagueInfo info = Singleton<LeagueInfo>.Instance.Info;
					int needExp = Cfg.State.GetLvUpNeedExp (info.lv);
					bool needGradeUp = Cfg.State.IsLeagueNeedGradeUp (info.lv);

					if (needGradeUp && needPrompt && info.exp >= needExp) {
						_AlertOk alert = _AlertWithPrompt.Ok (Lang.Get("当前联盟经验已满，继续捐献无法再获得联盟经验，请尽快完成晋升任务"));
						// Confirming the warning switches prompt 40 off before closing the alert.
						alert.SetCallback (() => {
							Singleton<PromptInfo>.Instance.SetPrompt (opcode, false);

							alert.Close ();
						});
					}
				});
            } else {
                MessageManager.Show(Lang.Get("今日建设次数已满"));
            }

		});

        // Both grade-up buttons, on the normal and temporary-league panels, request the same
        // upgrade and redraw through OnShow on success.
        _btnGradeUp.onClick.AddListener(() => {
            Singleton<LeagueInfo>.Instance.LeagueUpgrade(() => {
                MessageManager.Show(Lang.Get("联盟已完成晋升，当前等级提升至{0}", Singleton<LeagueInfo>.Instance.Info.lv));
                OnShow();
            });

        });

        _btnGradeUp2.onClick.AddListener(() => {
            Singleton<LeagueInfo>.Instance.LeagueUpgrade(() => {
                MessageManager.Show(Lang.Get("联盟已完成晋升，当前等级提升至{0}", Singleton<LeagueInfo>.Instance.Info.lv));
                OnShow();
            });
        });

		_btnHelp.onClick.AddListener(() => {
			DialogManager.Show<_D_Top_PromotionTips>().OnShowGradeUpMissionTip();
		});

		_btnHelp2.onClick.AddListener (() => {
			DialogManager.Show<_D_Top_PromotionTips>().OnShowTempLeagueTip();
		});

        _btnMetal.onClick.AddListener(() => {
            // Each resource icon opens the speed-up dialog with type 1, 2 or 3 and the current
            // cost. Its callback recomputes the cost so the red markers follow the new totals.
            DialogManager.Show<_D_SelectSpeedUp>().OnShowResource(1, _needMetal, false, (count) => {
                RefreshBuildCost();
            });
        });

        _btnCrystal.onClick.AddListener(() => {
            DialogManager.Show<_D_SelectSpeedUp>().OnShowResource(2, _needCrystal, false, (count) => {
                RefreshBuildCost();
            });
        });

        _btnEnergy.onClick.AddListener(() => {
            DialogManager.Show<_D_SelectSpeedUp>().OnShowResource(3, _needEnergy, false, (count) => {
                RefreshBuildCost();
            });
        });

		_closeBtn.onClick.AddListener (Close);

        InitEventListener();
    }

    private void InitEventListener() {
        // Resource updates and league mission updates both redraw the whole dialog through OnShow.
        AddEvent(EventCenter.Instance.UpdateResInfo, UpdateRes);
        // Closes only while showing and after the player is no longer in a league.
        AddEvent(EventCenter.Instance.CloseAllLeagueDialog, () => {
            if (!IsShowing) { return; }
            if (!Singleton<LeagueInfo>.Instance.IsInLeague()) {
                Close();
            }
        });

        AddEvent(EventCenter.Instance.LeagueMissionUpdate, OnShow);
    }

    private void UpdateRes() {
        OnShow();
    }

    private void InitUI() {
        _union.SetUnion(Singleton<LeagueInfo>.Instance.Info.icon);
        _union2.SetUnion (Singleton<LeagueInfo>.Instance.Info.icon);

        _gradeUpUnionPos = this._union.transform.localPosition;
    }

    private void RefreshStateBuildInfo() {
        P_LeagueInfo info = Singleton<LeagueInfo>.Instance.Info;

        _textLv.text = string.Format(Lang.Get("Lv.{0}"), info.lv);

        int needExp = Cfg.State.GetLvUpNeedExp(info.lv);

        _textExp.text = string.Format("<color=#FFFF99FF>{0}</color>/{1}", info.exp, needExp != 0 ? needExp.ToString() : "∞");

        // A needed experience of 0 is treated as no cap: the text shows ∞ and the slider is full
        // instead of dividing by zero. Otherwise 300 of 1200 gives 0.25.
        if (needExp != 0) {
            _sliderExp.normalizedValue = (float)info.exp / needExp;
            int leftStateBuildCount = Singleton<DailyActionInfo>.Instance.GetLeftStateBuildCount();
            _textLeftBuildCount.text = string.Format("<color=#00FF33FF>{0}</color>/{1}", leftStateBuildCount, 11);
        }
        else {
            _sliderExp.normalizedValue = 1f;
            int leftStateBuildCount = Singleton<DailyActionInfo>.Instance.GetLeftStateBuildCount();
            _textLeftBuildCount.text = string.Format("<color=#00FF33FF>{0}</color>/{1}", leftStateBuildCount, 11);
        }
    }

	void RefreshTempGradeUp() {
		// The temporary-league panel shows the grade-up description for level 0.
		_textGradeUpDesc2.text = Cfg.State.GetLeagueGradeUpDesc (0);
	}

    void RefreshGradeUp() {
        int lv = Singleton<LeagueInfo>.Instance.Info.lv;
        _textGradeUpDesc.text = Cfg.State.GetLeagueGradeUpDesc(lv);
        // The help button appears only when the level's data has a non-empty next_need_item.
        _btnHelp.gameObject.SetActive(!string.IsNullOrEmpty(Cfg.State.GetStateLvData(lv).next_need_item));
    }

    public void OnShow() {
		// Events and callbacks call OnShow even while the dialog is hidden, so this check keeps it
		// from updating a closed dialog.
		if (!DialogManager.IsDialogShown<_D_Top_CountryBuild> ()) {
			return;
		}

        int lv = Singleton<LeagueInfo>.Instance.Info.lv;

		// Level 0 shows only the temporary-league panel and returns before the build costs are
		// refreshed.
		if (lv == 0) {
			_objNormalPanel.SetActive (false);
			_objTempLeaguePanel.SetActive (true);

			RefreshTempGradeUp ();
			return;
		}

        // 升级 or 建设
        if (Cfg.State.IsLeagueNeedGradeUp(lv)) {
            RefreshGradeUp();

            _objLeagueGradeUpPanel.SetActive(true);
            _union.transform.localPosition = _gradeUpUnionPos;
        } else {
            _objLeagueGradeUpPanel.SetActive(false);
            _union.transform.localPosition = new Vector3(0, _gradeUpUnionPos.y, _gradeUpUnionPos.z);
        }

		// Only a chief (uchief == 1) whose league meets the grade-up condition sees the grade-up
		// button in place of the build button.
		if (Singleton<PlayerInfo>.Instance.Info.uchief == 1 && Singleton<LeagueInfo>.Instance.IsMeetGradeUpCondition()) {
			_btnBuild.gameObject.SetActive(false);
			_btnGradeUp.gameObject.SetActive(true);
		} else {
			_btnBuild.gameObject.SetActive(true);
			_btnGradeUp.gameObject.SetActive (false);
		}

        // Every level above 0 reaches this point, so the normal panel always ends with both the
        // info and the cost refreshed.
        _objNormalPanel.SetActive(true);
        _objTempLeaguePanel.SetActive(false);

        RefreshStateBuildInfo();
        RefreshBuildCost();
    }

	// 需要资源信息
	private void RefreshBuildCost() {
        int stateBuildCount = Uinfo.Instance.DailyAction.Info.state_build;
        // 旧的建设数 >= 11表示当日建设任务已完成
        if (stateBuildCount >= 11) {
            _costMenu.SetActive(false);
            _freeMenu.SetActive(false);
            _fullMenu.SetActive(true);

            _textPrize.text = Lang.Get("奖励：{0}", "---");
            return;
        }

        int lv = Singleton<LeagueInfo>.Instance.Info.lv;
        // Reads the config row for the next build, state_build + 1, at the league level; after 3
        // builds today, row 4 is used.
        cfg_state_build cfg = Cfg.State.GetData(lv, stateBuildCount + 1);

        // 免费建设
        if (cfg.metal == 0 && cfg.crystal == 0 && cfg.energy == 0) {
            // All costs are zero here, so the build handler's resource checks pass.
            _needMetal = cfg.metal;
            _needCrystal = cfg.crystal;
            _needEnergy = cfg.energy;

            _costMenu.SetActive(false);
            _freeMenu.SetActive(true);
        }
        else {
            _costMenu.SetActive(true);
            _freeMenu.SetActive(false);

            // The energy cost icon is hidden when the build needs no energy.
            _costEnergy.SetActive(cfg.energy != 0);

            _needMetal = cfg.metal;
            _needCrystal = cfg.crystal;
            _needEnergy = cfg.energy;

            _textMetal.text = "x" + GLobal.NumFormat(cfg.metal);
            _textCrystal.text = "x" + GLobal.NumFormat(cfg.crystal);
            _textEnergy.text = "x" + GLobal.NumFormat(cfg.energy);

            // A cost above the player's total turns red and shows that resource's red point. An
            // equal amount counts as enough, matching the build handler's < checks.
            if (cfg.metal > Singleton<ResInfo>.Instance.TotalMetal) {
                _textMetal.color = Color.red;
                _redPointMetal.SetActive(true);
            } else {
                _textMetal.color = Color.white;
                _redPointMetal.SetActive(false);
            }

            if (cfg.crystal > Singleton<ResInfo>.Instance.TotalCrystal) {
                _textCrystal.color = Color.red;
                _redPointCrystal.SetActive(true);
            }
            else {
                _textCrystal.color = Color.white;
                _redPointCrystal.SetActive(false);
            }

            if (cfg.energy > Singleton<ResInfo>.Instance.TotalEnergy) {
                _textEnergy.color = Color.red;
                _redPointEnergy.SetActive(true);
            }
            else {
                _textEnergy.color = Color.white;
                _redPointEnergy.SetActive(false);
            }
        }

        P_LeagueInfo info = Singleton<LeagueInfo>.Instance.Info;
        int baseExp = Cfg.State.GetLvUpNeedExp(info.lv);

        // 奖励有 不增加经验时 则不显示经验
        string exp;
        // When the level awaits a grade-up and experience has reached its requirement, the prize
        // lists only personal merit. This matches the warning that further builds add no league
        // experience.
        if (Cfg.State.IsLeagueNeedGradeUp(info.lv) && baseExp <= info.exp) {
            exp = string.Format("<Color=#00CCFFFF>{0}</Color>", string.Format(Lang.Get("个人功勋x{0}"), GLobal.NumFormat(cfg.face)));
            _textPrize.text = Lang.Get("奖励：{0}", exp);
            return;
        }

        string exp1 = string.Format("<Color=#FFCC00FF>{0}</Color>", string.Format(Lang.Get("联盟经验x{0}"), GLobal.NumFormat(cfg.exp)));
        string exp2 = string.Format("<Color=#00CCFFFF>{0}</Color>", string.Format(Lang.Get("个人功勋x{0}"), GLobal.NumFormat(cfg.face)));
        _textPrize.text = Lang.Get("奖励：{0} {1}", exp1, exp2);
	}

    protected override void InitRef() {
        _union = new _StateFlag(transform.Find("Main_01/Icon/Back"));
        _textExp = transform.Find("Main_01/Icon/Exp").GetUguiComponent<Text>();
        _sliderExp = transform.Find("Main_01/Icon/EXP/Slider").GetUguiComponent<Slider>();
        _textLv = transform.Find("Main_01/Icon/EXP/TextLv").GetUguiComponent<Text>();
        _textMetal = transform.Find("Main_01/A01/Busy/Icon/Icon_01/Text").GetUguiComponent<Text>();
        _textCrystal = transform.Find("Main_01/A01/Busy/Icon/Icon_02/Text").GetUguiComponent<Text>();
        _textEnergy = transform.Find("Main_01/A01/Busy/Icon/Icon_03/Text").GetUguiComponent<Text>();
        _costMenu = transform.Find("Main_01/A01/Busy").gameObject;
        _costEnergy = transform.Find("Main_01/A01/Busy/Icon/Icon_03").gameObject;
        _freeMenu = transform.Find("Main_01/A01/Free").gameObject;
        _fullMenu = transform.Find("Main_01/A01/Full").gameObject;
        _textLeftBuildCount = transform.Find("Main_01/Btn/Left").GetUguiComponent<Text>();
        _textPrize = transform.Find("Main_01/A01/Ms/Prize").GetUguiComponent<Text>();
        _btnBuild = transform.Find("Main_01/Btn/BtnBuild").GetUguiComponent<Button>();
        _closeBtn = transform.Find("CloseButton").GetUguiComponent<Button>();

        _union2 = new _StateFlag(transform.Find("Main_02/Icon/Back"));
        _btnGradeUp2 = transform.Find("Main_02/Btn").GetUguiComponent<Button>();
        _textGradeUpDesc2 = transform.Find("Main_02/Icon/Text/Desc").GetUguiComponent<JDText>();
        _btnHelp2 = transform.Find("Main_02/Icon/Text/HelpButton").GetUguiComponent<Button>();

        _objNormalPanel = transform.Find("Main_01").gameObject;
        _objTempLeaguePanel = transform.Find("Main_02").gameObject;
        _objLeagueGradeUpPanel = transform.Find("Main_01/Icon/GradeUp").gameObject;
        _textGradeUpDesc = transform.Find("Main_01/Icon/GradeUp/Desc").GetUguiComponent<JDText>();
        _btnHelp = transform.Find("Main_01/Icon/GradeUp/HelpButton").GetUguiComponent<Button>();
        _btnGradeUp = transform.Find("Main_01/Btn/BtnGradeUp").GetUguiComponent<Button>();

        _redPointMetal = transform.Find("Main_01/A01/Busy/Icon/Icon_01/RedPoint").gameObject;
        _redPointCrystal = transform.Find("Main_01/A01/Busy/Icon/Icon_02/RedPoint").gameObject;
        _redPointEnergy = transform.Find("Main_01/A01/Busy/Icon/Icon_03/RedPoint").gameObject;
        _btnMetal = transform.Find("Main_01/A01/Busy/Icon/Icon_01/IconBtn").GetUguiComponent<Button>();
        _btnCrystal = transform.Find("Main_01/A01/Busy/Icon/Icon_02/IconBtn").GetUguiComponent<Button>();
        _btnEnergy = transform.Find("Main_01/A01/Busy/Icon/Icon_03/IconBtn").GetUguiComponent<Button>();
    }
}
