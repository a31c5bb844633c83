/*
 * Lists the league members who could be given a new chief rank. OnShow resets the list, filters
 * LeagueInfo's members through ChiefRights.IsChiefEnough, and adds one _OfficialAppointItem2 per
 * remaining member, passing it the target rank.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class _D_AppointPos : Dialog
{
    private ListView _list;
    private ScrollRect _scroll;
    public override DialogDestroyPattern DestroyPattern
    {
        get
        {
            return DialogDestroyPattern.Delay;
        }
    }
    protected override void InitRef()
    {
        this._scroll = UguiExtension.Find<ScrollRect>(base.transform, "Main/ScrollView", true);
        this._list = ListView.Create<_OfficialAppointItem2>(base.transform.Find("Main/ScrollView"));
    }
    public override bool IsFullScreen()
    {
        return false;
    }
    protected override void OnCreate()
    {
    }
    public void OnShow(int newChief)
    {
        // Scrolls back to the top and empties the list, so each call rebuilds it from scratch.
        this._scroll.verticalNormalizedPosition = 1f;
        this._list.Clear();
        List<P_LeagueMember> list = new List<P_LeagueMember>();
        List<P_LeagueMember> memberInfoList = Singleton<LeagueInfo>.Instance.MemberInfoList;
        int i = 0;
        int count = memberInfoList.Count;
        while (i < count)
        {
            P_LeagueMember pL = memberInfoList[i];
            // Members whose current uchief makes IsChiefEnough return true against newChief are
            // left out. The rest keep the source list's order.
            if (!Cfg.ChiefRights.IsChiefEnough(pL.uchief, newChief))
            {
                list.Add(pL);
            }
            i++;
        }
        int j = 0;
        int count2 = list.Count;
        while (j < count2)
        {
            _OfficialAppointItem2 item = this._list.AddItem<_OfficialAppointItem2>();
            item.Refresh(list[j], newChief);
            j++;
        }
    }
}
