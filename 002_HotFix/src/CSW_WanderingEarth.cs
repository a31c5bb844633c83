/*
 * Shows the cross-server season tab. While no season is active it shows a preview panel. Otherwise
 * it shows the season status and times, the war zone, the player's league flag, a state ranking
 * list, and entry buttons for the state list, season awards, the matrix plan and the fission
 * station. OnShow picks the panel from ServerStateList.SeasonActive. ShowING reads SeasonInfo and
 * rebuilds the ranking from season_score, with one RankItem row per state. SeasonInfoUpdated,
 * UpdateStateIno and UpdateMatrixPlan all lead back to OnShow; the matrix-plan handler does so
 * only while the page is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class CSW_WanderingEarth : CrossServerWarView
{
    public override string MenuButtonName
    {
        get { return Lang.Get("流浪星球"); }
    }

    private JDText _titleTxt;
    private GameObject _contentForeshow;
    private GameObject _contentING;
    private JDText _timeTxt;
    private JDText _warZoneTxt;
    private ListView _rankList;
    private Button _stateListBtn;
    private Button _btnRank;
    private Button _matrixBtn;
    private GameObject _tipGo;
    // 同盟旗帜
    private _StateFlag _imgState;

    private Button _btnSpaceStation;
    
    private GameObject _objFissionTip;

    protected override void OnCreate()
    {
        _titleTxt = transform.Find<JDText>("Title/Text");
        _contentForeshow = UI.Get<GameObject>("Inf_02");
        _contentING = UI.Get<GameObject>("Inf_01");
        _timeTxt = UI.Get<JDText>("SeasonTimeText");
        _warZoneTxt = UI.Get<JDText>("WarZoneText");
        _stateListBtn = UI.Get<Button>("StateListButton");
        _btnRank = UI.Get<Button>("BtnRank");
        _matrixBtn = UI.Get<Button>("BtnMatrix");
        _tipGo = _matrixBtn.transform.Find<GameObject>("tip");
        _imgState = new _StateFlag(transform.Find<RectTransform>("Inf_01/StateListButton/Flag"));
        _btnSpaceStation = UI.Get<Button>("BtnSpaceStation");
        _objFissionTip = (_btnSpaceStation.transform.Find<GameObject>("tip"));

        var scrollView = transform.Find("Inf_01/ScrollView");
        _rankList = ListView.Create<RankItem>(scrollView);

        _stateListBtn.onClick.AddListener(() => { DialogManager.Show<_D_SW_StateRank>().OnShow(); });

        _btnRank.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_SW_SeasonAward>().OnShow();
        });

        // The checks run in order, and the first failure shows a message and stops. They are:
        // matrix plan not open (Open != 1), no time left (LeftTime <= 0), then player level. Level
        // 80 or above opens the dialog, while level 79 falls through to the level message.
        _matrixBtn.onClick.AddListener(() => 
        {
            if (Singleton<MatrixPlanInfo>.Instance.Open != 1)
            {
                MessageManager.Show(Lang.Get("矩阵计划将于新赛季同步开启"));
                return;
            }
                
            if (Singleton<MatrixPlanInfo>.Instance.LeftTime <= 0)
            {
                MessageManager.Show(Lang.Get("本赛季已完成结算，新赛季开始后可再次开启矩阵计划"));
                return;
            }

            if (Singleton<PlayerInfo>.Instance.Info.ulevel >= 80)
            {
                DialogManager.Show<_D_MatrixPlan>().OnShow();
                return;
            }
            MessageManager.Show(Lang.Get("玩家等级大于等于{0}级可开启矩阵计划", 80));
        });

        _btnSpaceStation.onClick.AddListener(() =>
        {
            // A click clears both the local tip and the main menu's quick-install tip before
            // opening the station dialog with 0.
            _objFissionTip.SetActive(false);
            _MainMenu.Instance._quickButton.SetQuickInstallTipOff();
            DialogManager.Show<_D_FissionStation>().OnShow(0);
        });

        InitEvent();
    }

    private void InitEvent()
    {
        // These two handlers call OnShow whether or not the page is active, unlike the matrix-plan
        // handlers below.
        EventRemover.AddEvent(EventCenter.Instance.SeasonInfoUpdated, OnShow);
        EventRemover.AddEvent(EventCenter.Instance.UpdateStateIno, OnShow);
        // Added through EventRemover, so it is removed on Destroy; it flips only the
        // lock icons, from LeftTime, while the page is active.
        EventRemover.AddEvent(EventCenter.Instance.UpdateMatrixPlan, () =>
        {
            if (gameObject.activeSelf)
            {
                if (Singleton<MatrixPlanInfo>.Instance.LeftTime <= 0)
                {
                    _matrixBtn.transform.Find( "lock").gameObject.SetActive(true);
                    _matrixBtn.transform.Find( "unlock").gameObject.SetActive(false);
                }
                else
                {
                    _matrixBtn.transform.Find("lock").gameObject.SetActive(false);
                    _matrixBtn.transform.Find("unlock").gameObject.SetActive(true);
                }
            }
        });

        // Redraws the whole page on a matrix-plan change, but only while the page object is
        // active.
        EventRemover.AddEvent(EventCenter.Instance.UpdateMatrixPlan, () =>
        {
            if (gameObject.activeSelf)
            {
                OnShow();
            }
        });
        
    }

    protected override void OnShow()
    {
        if (Singleton<ServerStateList>.Instance.SeasonActive)
        {
            ShowING();
        }
        else
        {
            ShowForeshow();
        }
    }

    private void ShowForeshow()
    {
        _contentForeshow.SetActive(true);
        _contentING.SetActive(false);

        _titleTxt.text = Lang.Get("赛季未开始");
    }

    private void ShowING()
    {
        _contentING.SetActive(true);
        _contentForeshow.SetActive(false);

        // 同盟旗帜
        _imgState.SetState(Singleton<LeagueInfo>.Instance.Info.id, false, default(Color), 22);
        _tipGo.SetActive(Singleton<MatrixPlanInfo>.Instance.IsAvailable());
        _objFissionTip.SetActive(_MainMenu.Instance._quickButton.NeedShowQuickInstallTip);
        if (Singleton<MatrixPlanInfo>.Instance.UnLockPro)
        {
            _matrixBtn.transform.Find("lock").gameObject.SetActive(false);
            _matrixBtn.transform.Find("unlock").gameObject.SetActive(true);
        }
        else
        {
            _matrixBtn.transform.Find("lock").gameObject.SetActive(true);
            _matrixBtn.transform.Find("unlock").gameObject.SetActive(false);
        }

        var seasonInfo = Singleton<ServerStateList>.Instance.SeasonInfo;
        var seasonTs = seasonInfo.season_ts;
        var nowTs = TimeManager.ServerTimestamp;

        // The station button starts disabled and is enabled only in the in-progress window. Before
        // start_ts the title reads not started. From start_ts to end_ts it reads in progress up to
        // reward_ts and settling after that. Past end_ts it reads off-season. For example, start
        // 100, reward 900, end 1000 and now 950 give settling with the button disabled.
        _btnSpaceStation.interactable = false;
        if (nowTs < seasonTs.start_ts)
        {
            _titleTxt.text = Lang.Get("赛季未开始");
        }
        else if (nowTs <= seasonTs.end_ts)
        {

            if (nowTs <= seasonTs.reward_ts)
            {
                _titleTxt.text = Lang.Get("赛季进行中");
                _btnSpaceStation.interactable = true;
            }
            else
            {
                _titleTxt.text = Lang.Get("赛季结算中");
            }
        }
        else
        {
            _titleTxt.text = Lang.Get("休赛期");
        }

        var customStr1 = string.Format(Lang.Get("赛季时间：{0}"),
            TimeDateShow.TimeFromTo(seasonTs.start_ts, seasonTs.end_ts));
        var customStr2 = string.Format(Lang.Get("结算时间：{0}"), TimeDateShow.Time_mdHHmm(seasonTs.reward_ts));
        var timeStr = string.Format("<Color=#ffcc00ff>{0}</Color>\n{1}", customStr1, customStr2);

        _timeTxt.text = GlobalUtils.SolveLine(timeStr);

        _warZoneTxt.text = string.Format(Lang.Get("战区{0}"), seasonInfo.group_battle_sid);

        var rankList = seasonInfo.season_score;
        // Negating the difference sorts by honor_score, highest first. For scores 120 and 90 the
        // comparison returns -30, so 120 comes first. The rank is the position after sorting, so
        // equal scores still get consecutive numbers.
        rankList.Sort((state1, state2) => { return -(state1.honor_score - state2.honor_score); });
        var max = rankList.Count;
        int rank;

        // The list is emptied and scrolled to the top before rows are added, so a redraw keeps no
        // old rows and no old scroll position.
        _rankList.Clear();
        _rankList.ScrollRect.verticalNormalizedPosition = 1;

        for (int i = 0; i < max; i++)
        {
            rank = i + 1;
            _rankList.AddItem<RankItem>().SetInfo(rankList[i], rank);
        }
    }

    /// <summary>
    /// One ranking row. It keeps its SeasonScoreInfo so that a click can open that state's details.
    /// </summary>
    private class RankItem : ListItem
    {
        private Text _rank;
        private Text _name;
        private Text _score;
        private Button _btn;

        private SeasonScoreInfo _info;

        private Color _normalC;
        private Color _myStateC;

        public override void OnCreate()
        {
            _rank = transform.Find<Text>("_rank");
            _name = transform.Find<Text>("_name");
            _score = transform.Find<Text>("_score");
            _btn = transform.Find<Button>("Image");

            _btn.onClick.AddListener(() =>
            {
                // The details dialog gets the row's info converted by ToServerStateInfo, plus the
                // current war zone id from SeasonInfo.
                DialogManager.Show<_D_SW_StateDetailInfo>().OnShow(_info.ToServerStateInfo(),
                    Singleton<ServerStateList>.Instance.SeasonInfo.group_battle_sid);
            });

            // The prefab's original rank colour is captured once, so SetInfo can switch a reused
            // row back from the highlight colour.
            _normalC = _rank.color;
            _myStateC = _ColorConfig.GetColorByRGBA(0xffcc00ff);
        }

        public void SetInfo(SeasonScoreInfo info, int rank)
        {
            _info = info;

            _rank.text = rank.ToString();
            _name.text = info.state_name;
            _score.text = info.honor_score.ToString();

            // A row is highlighted when its state equals the player's league id. All three texts
            // share the colour, and other rows go back to the captured normal colour.
            var stateColor = info.state == Singleton<LeagueInfo>.Instance.Info.id ? _myStateC : _normalC;
            _rank.color = stateColor;
            _name.color = stateColor;
            _score.color = stateColor;
        }
    }
}
