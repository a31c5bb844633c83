using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of an activity ranking: rank, league flag, name and value, as the player's own row in
/// _ActivityRank_UI ("Me") is laid out.
/// </summary>
public class _ActRankItem : ListItem
{
    private Text _rank;
    private _StateFlag _state;
    private Text _name;
    private Text _count;
    private Text _reward;

    public override void OnCreate()
    {
        _rank = transform.Find<Text>("Text_rank");
        _state = new _StateFlag(transform.Find<RectTransform>("Img_state"));
        _name = transform.Find<Text>("Text_name");
        _count = transform.Find<Text>("Text_count");
        _reward = transform.Find<Text>("Text_reward");
    }

    /// <summary>
    /// rankLv is the reward tier of the rank (ActInfo_ActivityRank.GetRankLv), 0 for none.
    /// </summary>
    public void Refresh(P_ActRankUser user, int rank, int rankLv)
    {
        _rank.text = rank.ToString();
        _state.SetState(user.league_id);
        _name.text = user.name;
        _count.text = GLobal.NumFormat(user.value);
        _reward.text = rankLv > 0 ? rankLv.ToString() : string.Empty;
    }
}
