/*
 * Shows a small dialog that lists the non-daily missions of activity 2072, with one row per
 * mission group, and lets the player claim each row's reward. The list is rebuilt on OnShow and
 * whenever the Act2072MissionUpdate event fires. Each rebuild reads
 * ActInfo_2072.Inst.BossInfo.mission_list, sorts that list in place and adds only the first
 * mission of each group it meets. Each row keeps the mission it was last refreshed with, so its
 * claim button sends that mission's tid to GetMissionReward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_2072ChallengeTarget : Dialog
{
    private ListView _listView;
    private Button _btnClose;

    public override bool IsFullScreen()
    {
        return false;
    }
    protected override void InitRef()
    {
        _listView = ListView.Create<_Act2072ChallengeItem>(transform.Find("Main/Scroll View"));
        _btnClose = transform.Find<Button>("Main/CloseBtn");
    }
    protected override void OnCreate()
    {
        // Because of this subscription, any mission update rebuilds the list. Updates that arrive
        // while the dialog is hidden are dropped by the IsShowing guard and picked up at the next
        // OnShow.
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

        // The list is cleared before the null check, so missing activity info leaves an empty list
        // instead of stale rows.
        _listView.Clear();

        ActInfo_2072 info = ActInfo_2072.Inst;
        if (info == null)
        {
            return;
        }

        List<P_WorldBossMission> missionList = info.BossInfo.mission_list;
        HashSet<int> beenAddedGroup = new HashSet<int>();

        // The sort changes the shared mission_list in place. Missions with a lower get_reward come
        // first, so unclaimed (0) comes before claimed. Among unclaimed missions, higher finished
        // comes first, then mission_group ascending, then tid ascending. Among claimed missions
        // with equal get_reward, the order is group ascending, then tid descending. Example:
        // unclaimed missions 301 (finished 1) and 302 (finished 0) give 301 first.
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

        // Because of the sort, the first mission met in a group is the one shown, and later ones
        // are skipped through beenAddedGroup. Example: group 3 has tid 301 already claimed and tid
        // 302 unclaimed. Tid 302 sorts first, so the row shows the pending mission.
        for (int i = 0; i < missionList.Count; i++)
        {
            P_WorldBossMission misInfo = missionList[i];

            // Daily missions are skipped here; _D_Top_2072DailyMission lists those instead.
            if (!misInfo.IsDailyMission && !beenAddedGroup.Contains(misInfo.mission_group))
            {
                _listView.AddItem<_Act2072ChallengeItem>().Refresh(misInfo);
                beenAddedGroup.Add(misInfo.mission_group);
            }
        }
    }
}

/// <summary>
/// One mission row: a title with progress, a claim / not finished / claimed state, and up to three
/// reward icons that open item tips.
/// </summary>
public class _Act2072ChallengeItem : ListItem
{
    private JDText _txtTitle;
    private JDText _textProcess;
    private Button _btnGet;
    private GameObject _objUnGet;
    private GameObject _objGot;

    private GameObject[] Reward;
    private Image[] _iconsReward;
    private Image[] _iconsQua;
    private JDText[] _textCount;
    private Button[] _showTip;

    private P_WorldBossMission _missionInfo;

    public override void OnCreate()
    {
        _txtTitle = transform.Find<JDText>("TextName");
        _textProcess = transform.Find<JDText>("TextPro");
        _btnGet = transform.Find<Button>("BtnGet");
        _objUnGet = transform.Find("UnGet").gameObject;
        _objGot = transform.Find("Got").gameObject;

        // There are exactly three reward slots, and slot i maps to child "ItemIcon{i+1}". Rewards
        // past the third are not shown.
        Reward = new GameObject[3];
        _iconsReward = new Image[3];
        _iconsQua = new Image[3];
        _textCount = new JDText[3];
        _showTip = new Button[3];

        for (int i = 0; i < Reward.Length; i++)
        {
            int idx = i + 1;
            Reward[i] = transform.Find($"ItemIcon{idx}").gameObject;
            Reward[i].SetActive(false);
            _iconsReward[i] = transform.Find<Image>($"ItemIcon{idx}/Icon");
            _iconsQua[i] = transform.Find<Image>($"ItemIcon{idx}/Img_qua");
            _textCount[i] = transform.Find<JDText>($"ItemIcon{idx}/TextCount");
            // The tip button sits on the same Icon object whose Image is in _iconsReward.
            _showTip[i] = transform.Find<Button>($"ItemIcon{idx}/Icon");

        }

        // The listener reads _missionInfo at click time, so it always claims the mission from the
        // latest Refresh.
        _btnGet.onClick.SetListener(() =>
        {
            ActInfo_2072.Inst.GetMissionReward(_missionInfo.tid);
        });


    }

    public void Refresh(P_WorldBossMission missionInfo)
    {
        _missionInfo = missionInfo;
        // Only one of the three state objects is meant to show. The claim button shows when
        // finished but not claimed, UnGet shows when not finished, and Got shows when finished and
        // claimed.
        _btnGet.gameObject.SetActive(missionInfo.finished > 0 && missionInfo.get_reward <= 0);
        _objUnGet.SetActive(missionInfo.finished <= 0 ? true : false);
        _objGot.SetActive(missionInfo.finished > 0 && missionInfo.get_reward > 0);


        // The configured description is the format string, and do_number is passed in as {0} in
        // green.
        _txtTitle.text = string.Format(Cfg.Activity2072.GetMissionDesc(missionInfo.tid),
            string.Format("<Color=#00ff33>{0}</Color>",GLobal.NumFormat(missionInfo.do_number)));
        _textProcess.text = "";

        List<P_Item3> itemList = Cfg.Activity2072.GetReward(missionInfo.tid);

        for (int i = 0; i < Reward.Length; i++)
        {
            // When the config has fewer rewards than slots, the extra slots are hidden.
            if (itemList.Count <= i)
            {
                Reward[i].SetActive(false);
                continue;
            }

            Reward[i].SetActive(true);
            P_Item3 item = itemList[i];
            ItemForShow showItem = ItemForShow.Create(item.itemid, item.count);
            _iconsReward[i].sprite = showItem.GetIcon();
            _iconsQua[i].color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(item.itemid));
            _textCount[i].text = Lang.Get("x{0}", GLobal.NumFormat(item.count));
            // SetListener replaces the slot's earlier handler, so a reused row opens the tip for
            // its current item.
            ShowItemInfo(item.itemid, item.count, i);

        }
    }

    private void ShowItemInfo(int id, int count, int index)
    {
        // id, count and index are captured for each call, so each slot's tip shows its own item at
        // its own icon position.
        _showTip[index].onClick.SetListener(() =>
        {
            DialogManager.Show<_D_ItemTip>().OnShow(
                       id, count, _iconsReward[index].transform.position, true);
        });
    }
}
