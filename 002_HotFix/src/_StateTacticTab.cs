/*
 * Tactic tab page that wires global events to three views: the tactic-point text, the
 * research-in-progress panel, and a list with one row per glory level. Every handler returns early
 * while the tab is hidden. Timer ticks for tactic research update only the research panel, while
 * research start or finish reruns all of OnShow. Item updates reach two separate listeners, one
 * that rebuilds the list and one that updates the tactic points.
 */
using UnityEngine;
using UnityEngine.UI;

//国家战术tab页
public class _StateTacticTab : TabViewBase
{
    _StateTacticStudying _tacticStudying;
    public ListView _listView;
    JDText _textTacticPoint;
    
    public override void OnCreate()
    {
        _tacticStudying = transform.Find("Studying/TopInf").gameObject.AddBehaviour<_StateTacticStudying>();
        _listView = ListView.Create<_StateTacticListItem>(transform.Find("Scroll View"));
        _textTacticPoint = transform.Find<JDText>("TextTecticPoint");

        EventCenter.Instance.UpdatePlayerItem.AddListener(() =>
        {
            if (!gameObject.activeSelf)
                return;
            RefreshList();
        });

        EventCenter.Instance.ProduceTimeUpdate.AddListener(OnProduceTimeUpdate);
        EventCenter.Instance.ProduceFinish.AddListener(OnProduceStatusChange);
        EventCenter.Instance.ProduceStart.AddListener(OnProduceStatusChange);
        EventCenter.Instance.RefreshTacticStudyInfo.AddListener(() =>
        {
            if (!gameObject.activeSelf)
                return;
            RefreshList();
        });

        EventCenter.Instance.UpdatePlayerItem.AddListener(() =>
        {
            if (!gameObject.activeSelf)
                return;
            RefreshTacticPoint();
        });
    }

    public override void OnShow()
    {
        RefreshTacticPoint();
        RefreshStudyingTeam();
        RefreshList();
    }

    public void RefreshTacticPoint()
    {
        // The displayed points are the bag count of the TacticPoint item.
        _textTacticPoint.text = Lang.Get("战术值:{0}", Singleton<BagInfo>.Instance.GetItemCount(ItemId.TacticPoint));
    }

    void RefreshStudyingTeam()
    {
        P_ProduceItem teamInfo = Singleton<StateTacticInfo>.Instance.GetStudyTeam();
        _tacticStudying.Refresh(teamInfo);
    }

    void RefreshList()
    {
        _listView.Clear();
        // Builds rows for glory levels 1 through MaxGloryLv, passing i + 1 so the first row is
        // level 1.
        for (int i = 0; i < Cfg.State.MaxGloryLv; i++) //获取当前最大值，全部加
        {
            _listView.AddItem<_StateTacticListItem>().Refresh(i+1);
        }
    }

    /// <summary>
    /// Only tactic-research timer ticks are handled, and they update just the research panel.
    /// </summary>
    void OnProduceTimeUpdate(ProduceType type, P_ProduceItem teamInfo)
    {
        if (!gameObject.activeSelf)
            return;

        if (type == ProduceType.TacticStudy)
        {
            RefreshStudyingTeam();
        }
    }

    /// <summary>
    /// Research start or finish changes both the panel and the slot states, so the whole tab is
    /// redrawn through OnShow.
    /// </summary>
    void OnProduceStatusChange(ProduceType type, P_ProduceItem teamInfo)
    {
        if (!gameObject.activeSelf)
            return;

        if (type == ProduceType.TacticStudy)
        {
            OnShow();
        }
    }
}
