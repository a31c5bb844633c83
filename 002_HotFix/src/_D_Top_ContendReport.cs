/*
 * Displays the battle report for a contested planet and keeps it current. OnShow stores the planet
 * info and report in fields, then redraws the HP shares, the attacker and defender flags, a paired
 * fleet list and the result list. OnCreate wires the buttons and a war-situation event. That
 * event's handler refetches the report for the shown planet and calls OnShow again, so OnShow is
 * both the entry point and the refresh path. The button handlers read _report and
 * _isPlayerInBattle, which only OnShow sets, and OnClose clears the stored report and planet.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class _D_Top_ContendReport : Dialog {
    JDText _textTitle;

    _StateFlag[] _atkFlag;
    _StateFlag _defFlag;

    JDText _textAtkHp;
    JDText _textDefHp;
    Slider _sliderAtkHp;
    Slider _sliderDefHp;

    ListView _listBattleTeam;
    ListView _listBattleReport;

    Button _btnClose;

    Button _btnWarSpeedUp;
    Button _btnWarSpeedUpLock;

    JDText _textAtkFleetCount;
    JDText _textDefFleetCount;

    /// <summary>
    /// Upper bound on fleet rows. With 20 attacking and 3 defending fleets, 15 rows are built,
    /// while the fleet count labels still show 20 and 3.
    /// </summary>
    readonly int _maxShowBattleTeamCount = 15;

    GameObject _objEffectSpeedUp;

    P_ContendBattleReportDetail _report;
    P_WorldUnitInfo _planetInfo;
    /// <summary>
    /// Cached by CheckPlayerInTeam during OnShow and read by the lock button, so it reflects the
    /// last report shown.
    /// </summary>
    bool _isPlayerInBattle = false;

    public override bool IsFullScreen() {
        return false;
    }

    protected override void InitRef() {
        _textTitle = transform.Find("Main/Title").GetUguiComponent<JDText>();

        _atkFlag = new _StateFlag[]{
            new _StateFlag(transform.Find<RectTransform>("Main/Inf/AtkFlag/Flag01")),
            new _StateFlag(transform.Find<RectTransform>("Main/Inf/AtkFlag/Flag02")),
            new _StateFlag(transform.Find<RectTransform>("Main/Inf/AtkFlag/Flag03")),
        };
        _defFlag = new _StateFlag(transform.Find<RectTransform>("Main/Inf/Flag01"));

        _textAtkHp = transform.Find("Main/Inf/TextAtkHp").GetUguiComponent<JDText>();
        _textDefHp = transform.Find("Main/Inf/TextDefHp").GetUguiComponent<JDText>();
        _sliderAtkHp = transform.Find("Main/Inf/Slider1").GetUguiComponent<Slider>();
        _sliderDefHp = transform.Find("Main/Inf/Slider2").GetUguiComponent<Slider>();

        _btnClose = transform.Find("Back").GetUguiComponent<Button>();

        _listBattleTeam = ListView.Create<_ContendReportTeamItem>(transform.Find("Main/List01/ScrollView"));
        _listBattleReport = ListView.Create<_ContendReportItem>(transform.Find("Main/List02/ScrollView"));

        _btnWarSpeedUp = transform.Find("Main/BottomBtns/BtnWarSpeedUp").GetUguiComponent<Button>();
        _btnWarSpeedUpLock = transform.Find("Main/BottomBtns/BtnWarSpeedLock").GetUguiComponent<Button>();

        _textAtkFleetCount = transform.Find("Main/List01/Title/TextAtkCount").GetUguiComponent<JDText>();
        _textDefFleetCount = transform.Find("Main/List01/Title/TextDefCount").GetUguiComponent<JDText>();
        _objEffectSpeedUp = transform.Find("Main/Inf/EffSpeedUp").gameObject;
    }

    protected override void OnCreate() {
        _btnClose.onClick.AddListener(Close);

        // A confirmation notice comes first. Only after the player confirms and the item check
        // passes is the speed-up requested, and its callback shows a message without redrawing the
        // dialog.
        _btnWarSpeedUp.onClick.AddListener(() => {
            Singleton<PromptInfo>.Instance.Notice(
                83,
                Lang.Get("消耗氪晶*50开启热战狂潮，令当前星球战争<color=#00FF33>快速结算3场</color>战斗\n<size=18>需要队列中舰队共计在10以上</size>"), () => {
                    if (ItemHelper.IsCountEnoughWithFalseHandle(10, 50)) {
                        Singleton<PlanetContendBattle>.Instance.ContendSpeedUp(() => {
                            MessageManager.Show(Lang.Get("热战狂潮三场战斗正在加速进行"));
                        });
                    }
                }
            );
        });

        // Checks run in order: not in battle, then either side having no fleets, then a running
        // speed-up. When none of them applies, the click does nothing.
        _btnWarSpeedUpLock.onClick.AddListener(() => {
            if (!_isPlayerInBattle) {
                Alert.Ok(Lang.Get("指挥官需要加入战斗队列才能激活"));
                return;
            }
            if (_report.atk.Count == 0 || _report.def.Count == 0) {
                MessageManager.Show(Lang.Get("当前没有处于交战中的舰队"));
                return;
            }
            if (_report.speed_up > 0) {
                MessageManager.Show(Lang.Get("热战狂潮三场战斗正在加速进行"));
            }
        });

        // IsShowing is checked before _planetInfo is read because OnClose sets it to null. It is
        // checked again in the callback because the dialog may close while the request is pending.
        AddEvent<int>(EventCenter.Instance.PlanetContendWarSituationUpdate, (int planetId) => {
            if (!this.IsShowing) { return; }
            if (_planetInfo.planet_id != planetId) { return; }
            Singleton<PlanetContendBattle>.Instance.GetContendBattleReport(_planetInfo.planet_id, (P_ContendBattleReportDetail data) => {
                if (!this.IsShowing) { return; }
                OnShow(_planetInfo, data);
            });
        });
    }

    public void OnShow(P_WorldUnitInfo planetInfo, P_ContendBattleReportDetail report) {
        _report = report;
        _planetInfo = planetInfo;

        _textTitle.text = Lang.Get("黑洞争夺战-{0}", _planetInfo.GetPlanetLvName());
        _textAtkHp.text = Lang.Get("{0}[攻]", GLobal.NumFormat(report.atk_soldier));
        _textDefHp.text = Lang.Get("[守]{0}", GLobal.NumFormat(report.def_soldier));
        // Each slider is that side's share of all soldiers, e.g. 300 attack and 100 defence give
        // 0.75 and 0.25. A total of zero or less sets both sliders to 0 instead of dividing by
        // zero.
        long allSoldier = report.atk_soldier + report.def_soldier;
        _sliderAtkHp.value = (allSoldier <= 0) ? (0) : ((float)report.atk_soldier / allSoldier);
        _sliderDefHp.value = (allSoldier <= 0) ? (0) : ((float)report.def_soldier / allSoldier);

        _defFlag.SetState(report.state);

        // atk_state is a comma-separated list of ints, one per attacker flag. For example "2,5"
        // shows the first two flags and hides the third; values past the third are ignored, and a
        // non-numeric entry makes int.Parse throw.
        int[] atk_states = string.IsNullOrEmpty(report.atk_state) ? (new int[0]) : (report.atk_state.Split(',').Select(int.Parse).ToArray());
        for (int i = 0; i < _atkFlag.Length; i++) {
            if (atk_states.Length > i) {
                _atkFlag[i].gameObject.SetActive(true);
                _atkFlag[i].SetState(atk_states[i]);
            } else {
                _atkFlag[i].gameObject.SetActive(false);
            }
        }

        _listBattleTeam.Clear();
        int maxAtkFleetCount = report.atk.Count;
        int maxDefFleetCount = report.def.Count;
        _textAtkFleetCount.text = Lang.Get("舰队数量：{0}", maxAtkFleetCount);
        _textDefFleetCount.text = Lang.Get("舰队数量：{0}", maxDefFleetCount);
        // Rows pair attackers and defenders by index, and a side with fewer fleets passes null for
        // the rows beyond its count.
        int teamShowLength = Math.Min(Math.Max(maxAtkFleetCount, maxDefFleetCount), _maxShowBattleTeamCount);
        for (int i = 0; i < teamShowLength; i++) {
            _listBattleTeam.AddItem<_ContendReportTeamItem>().Refresh(
                maxAtkFleetCount > i ? report.atk[i] : null,
                maxDefFleetCount > i ? report.def[i] : null
            );
        }

        _listBattleReport.Clear();
        for (int i = 0; i < report.result.Count; i++) {
            _listBattleReport.AddItem<_ContendReportItem>().Refresh(report.result[i]);
        }

        // CheckPlayerInTeam sits first in the && so it always runs and refreshes
        // _isPlayerInBattle; swapping the operands would skip it whenever a speed-up is active. On
        // land type 1302 exactly one of the two buttons is shown, otherwise neither is.
        bool playerInTeam = CheckPlayerInTeam() && (_report.speed_up == 0);
        _btnWarSpeedUp.gameObject.SetActive(planetInfo.land_type == 1302 && playerInTeam);
        _btnWarSpeedUpLock.gameObject.SetActive(planetInfo.land_type == 1302 && !playerInTeam);

        _objEffectSpeedUp.SetActive(_report.speed_up > 0);
    }

    private bool CheckPlayerInTeam() {
        _isPlayerInBattle = _report.in_team > 0;
        return _isPlayerInBattle;
    }

    protected override void OnClose() {
        _report = null;
        _planetInfo = null;
    }
}
