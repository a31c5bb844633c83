/*
 * Shows a circle-ruins battle report: troop totals with their share bars, state flags for the
 * defender and up to three attackers, a paired list of attacking and defending teams, and a list
 * of results. OnShow stores the planet. Whenever Update2108CircleRuins fires while the dialog is
 * open, the dialog re-runs OnShow with that planet and the activity's latest report.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
public class _D_Top_2108BattleReport : Dialog
{
    Text _textTitle;
    _StateFlag[] _atkFlag;
    _StateFlag _defFlag;
    Text _textAtkHp;
    Text _textDefHp;
    Slider _sliderAtkHp;
    Slider _sliderDefHp;
    ListView _listBattleTeam;
    ListView _listBattleReport;
    Button _btnClose;

    P_CircleRuinsBattleReportDetail _report;
    P_WorldUnitInfo _planetInfo;
    
    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _textTitle = transform.Find<Text>("Main/Title");
        _atkFlag = new []
        {   
            new _StateFlag(transform.Find<RectTransform>("Main/Inf/AtkFlag/Flag01")),
            new _StateFlag(transform.Find<RectTransform>("Main/Inf/AtkFlag/Flag02")),
            new _StateFlag(transform.Find<RectTransform>("Main/Inf/AtkFlag/Flag03")),
        };
        _defFlag = new _StateFlag(transform.Find<RectTransform>("Main/Inf/Flag01"));
        _textAtkHp = transform.Find<Text>("Main/Inf/TextAtkHp");
        _textDefHp = transform.Find<Text>("Main/Inf/TextDefHp");
        _sliderAtkHp = transform.Find<Slider>("Main/Inf/Slider1");
        _sliderDefHp = transform.Find<Slider>("Main/Inf/Slider2");
        _btnClose = transform.Find<Button>("Back");
        _listBattleTeam = ListView.Create<_2108CircleBattleTeamItem>(transform.Find("Main/List01/ScrollView"));
        _listBattleReport = ListView.Create<_2108ReportItem>(transform.Find("Main/List02/ScrollView")); 
    }

    protected override void OnCreate()
    {
        _btnClose.onClick.AddListener(Close);
        // Subscribed directly on the event rather than through AddEvent, and guarded by IsShowing.
        EventCenter.Instance.Update2108CircleRuins.AddListener(() =>
        {
            if (!IsShowing)
            {
                return;
            }

            if (ActInfo_2108.Instance == null)
            {
                return;
            }
            // Reuses the planet from the last OnShow together with the current report held by
            // ActInfo_2108.
            OnShow(_planetInfo, ActInfo_2108.Instance.CircleRuinsBattleReport);
        });
    }

    public void OnShow(P_WorldUnitInfo planetInfo, P_CircleRuinsBattleReportDetail report)
    {
        _report = report;
        _planetInfo = planetInfo;
        // 攻守
        _textAtkHp.text = Lang.Get("{0}[攻]", GLobal.NumFormat(report.atk_soldier));
        _textDefHp.text = Lang.Get("[守]{0}", GLobal.NumFormat(report.def_soldier));
        // Each bar shows its side's share of the total, so 300 attackers against 100 defenders
        // give 0.75 and 0.25. A total of zero sets both bars to 0.
        long total = report.atk_soldier + report.def_soldier;
        _sliderAtkHp.value =total <= 0 ? 0 : (float) report.atk_soldier / total;
        _sliderDefHp.value =total <= 0 ? 0 : (float) report.def_soldier / total;
        _defFlag.SetState(report.state);
        // atk_state is a comma-separated list, and each piece must parse as an int. For example
        // "1,2" shows two flags with those states and hides the third.
        var atkState = report.atk_state.Split(',').Select(int.Parse).ToArray();
        for (int i = 0; i < _atkFlag.Length;++i)
        {
            if (atkState.Length > i)
            {
                _atkFlag[i].gameObject.SetActive(true);
                _atkFlag[i].SetState(atkState[i]);
            }
            else
            {
                _atkFlag[i].gameObject.SetActive(false);
            }
        }
        // 战报
        _listBattleTeam.Clear();
        int atkLen = report.atk.Count;
        int defLen = report.def.Count;
        // Rows pair attackers and defenders by index up to the longer list. With 3 attackers and 1
        // defender, rows 2 and 3 get a null defender and show its empty placeholder.
        int maxLen = Math.Max(atkLen, defLen);
        for (int i = 0; i < maxLen; ++i)
        {
            var atkInfo = atkLen > i ? report.atk[i] : null;
            var defInfo = defLen > i ? report.def[i] : null;
            _listBattleTeam.AddItem<_2108CircleBattleTeamItem>().Refresh(atkInfo, defInfo);
        }
        // 列表
        _listBattleReport.Clear();
        // One row for each entry in report.result, in the report's order.
        for (int i = 0; i < report.result.Count; ++i)
        {
            _listBattleReport.AddItem<_2108ReportItem>().Refresh(report.result[i]);
        }
    }
}
