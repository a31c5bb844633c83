/*
 * Shows the daily missions of activity 2072, one per mission group, together with a bar for
 * challenge exp. Like the challenge target dialog, it rebuilds on OnShow and on
 * Act2072MissionUpdate, and ignores updates while hidden. It uses the same in-place sort of the
 * shared mission list, so each group shows its most relevant pending mission.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_2072DailyMission : Dialog
{
    private ListView _listView;
    private Button _btnClose;

    private Slider _sliderExp;
    private JDText _textExp;

    public override bool IsFullScreen()
    {
        return false;
    }
    protected override void InitRef()
    {
        _listView = ListView.Create<_Act2072MissionItem>(transform.Find("Main/Scroll View"));
        _btnClose = transform.Find<Button>("Main/CloseBtn");
        _sliderExp = transform.Find<Slider>("Main/Slider");
        _textExp = transform.Find<JDText>("Main/Slider/Text");
    }
    protected override void OnCreate()
    {
        AddEvent(EventCenter.Instance.Act2072MissionUpdate, RefreshMissionList);

        _btnClose.onClick.AddListener(Close);
    }
    public void OnShow()
    {
        RefreshMissionList();
    }

    private void RefreshMissionList()
    {
        if (!IsShowing) { return; }

        ActInfo_2072 info = ActInfo_2072.Inst;
        if (info == null)
        {
            return;
        }

        int curExp = info.BossInfo.challenge_exp;
        int maxExp = info.BossInfo.max_challenge_exp;
        // The float cast avoids integer division: 30/120 gives 0.25 rather than 0.
        _sliderExp.normalizedValue = (float)(curExp) / maxExp;
        _textExp.text = $"{curExp}/{maxExp}";

        // Here the list is cleared only after the info check, so null info leaves the earlier rows
        // and bar as they were.
        _listView.Clear();

        List<P_WorldBossMission> missionList = info.BossInfo.mission_list;
        HashSet<int> beenAddedGroup = new HashSet<int>();

        // This is the same ordering as the challenge target dialog: unclaimed before claimed, then
        // finished first, then by group and tid.
        missionList.Sort((m1, m2) =>
        {
            if (m1.get_reward == m2.get_reward)
            {
                if (m1.get_reward != 0)
                {
                    return m1.mission_group == m2.mission_group ? m2.tid.CompareTo(m1.tid) : m1.mission_group.CompareTo(m2.mission_group);
                }

                return m1.finished == m2.finished ? (m1.mission_group == m2.mission_group ? m1.tid.CompareTo(m2.tid) : m1.mission_group.CompareTo(m2.mission_group)) : m2.finished.CompareTo(m1.finished);
            }


            return m1.get_reward.CompareTo(m2.get_reward);
        });

        for (int i = 0; i < missionList.Count; i++)
        {
            P_WorldBossMission misInfo = missionList[i];

            // Only daily missions are kept, and only the first one in sort order for each group.
            if (misInfo.IsDailyMission && !beenAddedGroup.Contains(misInfo.mission_group))
            {
                _listView.AddItem<_Act2072MissionItem>().Refresh(misInfo);
                beenAddedGroup.Add(misInfo.mission_group);
            }
        }
    }
}
