/*
 * Lists the units stationed in defence of the planet shown in the open `_D_Outpost` dialog.
 * `OnCreate` and `OnShow` each request defence info for that planet with the constant 10005. When
 * the reply arrives they write the stationed count against a fixed 30 and rebuild the list. Each
 * row gets `OnShow` as its callback, so a row's leave request re-fetches the whole tab.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;

public class _OutpostHelpDefenceTab : TabViewBase
{
    private JDText _textStayTeamNum;
    private ListView _listView;

    private P_WorldUnitInfo _planetInfo;

    public override void OnCreate()
    {
        base.OnCreate();
        _textStayTeamNum = transform.Find<JDText>("Text/TextTeam");
        _listView = ListView.Create<_OutpostDefenceTeamItem>(transform.Find("List/ScrollView"));
        // The planet comes from the open outpost dialog, not from this tab.
        _planetInfo = DialogManager.GetInstanceOfDialog<_D_Outpost>().PlanetInfo;

        ActInfo_2108.Instance.GetCopyBaseDefenceInfo(_planetInfo.planet_id, 10005, (data) =>
        {
            // The count is shown as def_num out of a hard-coded 30.
            _textStayTeamNum.text = Lang.Get("可驻防舰队：<Color=#00ff00>{0}</Color>/{1}", data.def_num, 30);
            RefreshFleetList(data.all_def_info);
        });
    }

    public override void InitEventListener()
    {
    }

    public override void ClearEventListener()
    {
    }

    public override void OnShow()
    {
        // The planet is read again on every show, so a change of planet in the dialog is picked
        // up.
        _planetInfo = DialogManager.GetInstanceOfDialog<_D_Outpost>().PlanetInfo;
        
        ActInfo_2108.Instance.GetCopyBaseDefenceInfo(_planetInfo.planet_id, 10005, (data) =>
        {
            _textStayTeamNum.text = Lang.Get("可驻防舰队：<Color=#00ff00>{0}</Color>/{1}", data.def_num, 30);
            RefreshFleetList(data.all_def_info);
        });
    }

    private void RefreshFleetList(List<P_2108DefenceUnit> list)
    {
        // The list is cleared first so rows from the previous reply do not pile up.
        _listView.Clear();

        for (int i = 0; i < list.Count; i++)
        {
            var info = list[i];
            // Rows are numbered from 1. Passing `OnShow` as the callback makes a row's leave
            // action reload this tab.
            _listView.AddItem<_OutpostDefenceTeamItem>().Refresh(info, i + 1, OnShow);
        }
    }
}
