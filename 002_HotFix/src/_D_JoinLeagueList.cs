/*
 * Lists leagues the player can join in a full-screen dialog: OnShow clears the list, requests the
 * leagues, sorts them and adds one _JoinLeagueItem per league, while OnCreate sets the creation
 * cost tip, wires the create button and closes the list when league data changes.
 */
using System.Collections.Generic;
using UnityEngine.UI;

public class _D_JoinLeagueList : Dialog
{
    private ListView _joinLeagueList;
    private JDText _textCreateTips;
    private Button _btnCreateLeague;

    public override DialogDestroyPattern DestroyPattern
    {
        get { return DialogDestroyPattern.Delay; }
    }

    protected override void InitRef()
    {
        _joinLeagueList = ListView.Create<_JoinLeagueItem>(transform.Find("Tab/List"));
        _textCreateTips = transform.Find<JDText>("Button/Text");
        _btnCreateLeague = transform.Find<Button>("Button/BtnCreate");
    }

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void OnCreate()
    {
        _textCreateTips.text = Lang.Get("创建联盟消耗氪晶 {0}", 400);
        _btnCreateLeague.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_CreateLeague>().OnShow(); 
        });
        //監聽聯盟數據的變化
        AddEvent(EventCenter.Instance.LeagueChange, () =>
        {
            //處理聯盟id發生改變的話，如果目前還在列表彈窗則關閉
            if (DialogManager.IsDialogShown<_D_JoinLeagueList>())
                Close();

        });
    }

    public void OnShow()
    {
        // Cleared before the request so entries from an earlier show do not remain while the reply
        // is pending.
        _joinLeagueList.Clear();
        Singleton<LeagueInfo>.Instance.GetLeagueList(leagueList =>
        {
            // The reply comes back through a callback; if the dialog was closed in the meantime,
            // nothing is sorted or added.
            if (!IsShowing)
                return;

            leagueList.Sort((l1, l2) =>
            {
                // Before the inner map opens, leagues in the player's current area sort ahead of
                // the others; if both leagues share an area, or neither is in the player's area,
                // this rule decides nothing and level takes over.
                if (WorldUtils.Inst.GetMapStep() < WorldUtils.MapStepOpenInner)
                {
                    var area1 = WorldPositionCul.GetAreaIndex(WorldPosition.Inst.GetX(), WorldPosition.Inst.GetY());
                    if (l1.world_pos != l2.world_pos)
                    {
                        if (l1.world_pos == area1)
                            return -1;

                        if (l2.world_pos == area1)
                            return 1;
                    }
                }

                // Higher level comes first, then higher power: levels 5 and 3 give -1, so the
                // level 5 league is placed first; equal levels compare power in reverse for a
                // descending order.
                if (l1.lv != l2.lv)
                {
                    return l1.lv <= l2.lv ? 1 : -1;

                }
                else
                {
                    return -l1.power.CompareTo(l2.power);
                }
            });


            for (int i = 0, count = leagueList.Count; i < count; i++)
            {
                var info = leagueList[i];
                _joinLeagueList.AddItem<_JoinLeagueItem>().Refresh(info);
            }
        });
    }
}
