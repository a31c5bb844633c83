/*
 * Shows the black hole battle score board. OnShow resets the totals and the pooled rows, prints
 * the bag count of item 14010 as the player's score, then fires two independent RPCs. The first
 * fills the kill-based score lines and kill_score; the second builds the rank list and finds the
 * player's reward_score. Each callback calls ShowTotalScore, so the total is correct whichever
 * reply arrives last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reply shape of getUserScoreInfo: the current kill count and its score, plus the next threshold
/// and its score. Negative values are shown as MAX.
/// </summary>
class P_getUserScoreInfo
{
    public int kill_sum;
    public int cur_score;
    public int next_kill_sum;
    public int next_score;
}

/// <summary>
/// One row of the getBlackholeFightRank reply. Rows with rank 0 or below are not listed, and
/// reward_score is read only from the local player's row.
/// </summary>
public class P_BlackholeBattle_PlayerRank
{
    public int team_seq;
    public int pos;
    public int uid;
    public int kill_sum;
    public string uname;
    public int ustate;
    public int rank;
    public int reward_score;
}


public class _D_BlackHoleBattle_Rank : Dialog
{
    Text _txtMyScore, _txtCurKill, _txtCurKillScore, _txtNextKill, _txtNextKillScore, _txtMyTotalFinalScore;
    ObjectGroup _listItemModel;
    GameObject _listItemModelNone;
    Transform _listRoot;
    /// <summary>
    /// Pooled row views; only the first _itemList_activePos of them are active and in use.
    /// </summary>
    List<_BHB_ScoreListItem> _itemList;
    int _itemList_activePos;

    /// <summary>
    /// The two parts of the expected total, each written by a different RPC callback.
    /// </summary>
    int kill_score, reward_score;

    protected override void InitRef()
    {
        _txtMyScore = cuh.Get<Text>("_txtMyScore");
        _txtCurKill = cuh.Get<Text>("_txtCurKill");
        _txtCurKillScore = cuh.Get<Text>("_txtCurKillScore");
        _txtNextKill = cuh.Get<Text>("_txtNextKill");
        _txtNextKillScore = cuh.Get<Text>("_txtNextKillScore");
        _txtMyTotalFinalScore = cuh.Get<Text>("_txtMyTotalFinalScore");

        InitList();
    }

    public override bool IsFullScreen()
    {
        return false;
    }
    protected override void OnCreate()
    {

    }

    void InitList()
    {
        _listItemModelNone = cuh.Get<GameObject>("ListItemModelNone");
        _listItemModel = cuh.Get<ObjectGroup>("ListItemModel");
        _listRoot = cuh.Get<Transform>("Content");
        _itemList = new List<_BHB_ScoreListItem>();
        _itemList_activePos = 0;
        _listItemModel.gameObject.SetActive(false);
        _listItemModelNone.gameObject.SetActive(false);
    }
    void AddItem(P_BlackholeBattle_PlayerRank rankInfo)
    {
        // Creates a new row from the hidden template only when every pooled row is already in use;
        // otherwise the next pooled row is reused.
        if (_itemList_activePos >= _itemList.Count)
        {
            _BHB_ScoreListItem item = new _BHB_ScoreListItem();
            item.InitUI(UnityEngine.Object.Instantiate<ObjectGroup>(_listItemModel));
            item.transform.SetParent(_listRoot, false);
            _itemList.Add(item);
        }
        _itemList[_itemList_activePos].SetInfo(rankInfo);
        _itemList[_itemList_activePos].gameObject.SetActive(true);
        _itemList_activePos++;
    }
    void CleanItemList()
    {
        for (int i = 0; i < _itemList.Count; i++)
        {
            _itemList[i].gameObject.SetActive(false);
        }
        // Rows are only hidden, not destroyed, so the next AddItem calls reuse them.
        _itemList_activePos = 0;
    }
    void ShowTotalScore()
    {
        _txtMyTotalFinalScore.text = string.Format(Lang.Get("预计可获得积分:<Color=#ffcc00ff>{0}</Color>(排行奖励积分+累计奖励积分)"), GLobal.NumFormat(kill_score + reward_score));
    }
    string GetNumDesc(int num)
    {
        if (num >= 0)
        {
            return GLobal.NumFormat(num);
        }
        else
        {
            return Lang.Get("MAX");
        }
    }
    public void OnShow()
    {
        kill_score = 0;
        reward_score = 0;

        CleanItemList();
        _txtMyScore.text = string.Format(Lang.Get("我的总积分:{0}"), Uinfo.Instance.Bag.GetItemCount(14010));
        Rpc.Send<P_getUserScoreInfo>("getUserScoreInfo", null, (data) =>
        {
            kill_score = data.cur_score;
            ShowTotalScore();
            _txtCurKill.text = string.Format(Lang.Get("当前累计杀敌：{0}"), GetNumDesc(data.kill_sum));
            _txtCurKillScore.text = string.Format(Lang.Get("累杀奖励积分：{0}"), GetNumDesc(data.cur_score));
            _txtNextKill.text = string.Format(Lang.Get("下一档杀敌数：{0}"), GetNumDesc(data.next_kill_sum));
            _txtNextKillScore.text = string.Format(Lang.Get("累杀奖励积分：{0}"), GetNumDesc(data.next_score));
        });
        Rpc.Send<List<P_BlackholeBattle_PlayerRank>>("getBlackholeFightRank", null, (data) =>
        {
            int lastRank = 0;
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].rank > 0)
                {
                    // A gap in ranks, such as 3 followed by 10, shows the single placeholder row
                    // and moves it to sibling index i + 1 within the content.
                    if (data[i].rank > lastRank + 1)
                    {
                        _listItemModelNone.gameObject.SetActive(true);
                        _listItemModelNone.transform.SetSiblingIndex(i + 1);
                    }
                    AddItem(data[i]);
                    lastRank = data[i].rank;
                }

                // The player's own row is checked even when its rank is 0, so reward_score is
                // picked up whether or not the row is listed.
                if (data[i].uid == User.Uid)
                {
                    reward_score = data[i].reward_score;
                    ShowTotalScore();
                }
            }

        });
    }
}
