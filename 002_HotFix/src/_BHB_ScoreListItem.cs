using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the black hole battle rank list: rank, player name, kills and reward score.
/// </summary>
public class _BHB_ScoreListItem
{
    ObjectGroup UI;
    Text _rank;
    Text _name;
    Text _kill;
    Text _score;

    public Transform transform { get { return UI.transform; } }
    public GameObject gameObject { get { return UI.gameObject; } }

    public void InitUI(ObjectGroup ui)
    {
        UI = ui;
        _rank = UI.Get<Text>("_rank");
        _name = UI.Get<Text>("_name");
        _kill = UI.Get<Text>("_kill");
        _score = UI.Get<Text>("_score");
    }

    public void SetInfo(P_BlackholeBattle_PlayerRank info)
    {
        _rank.text = info.rank.ToString();
        _name.text = info.uname;
        _kill.text = GLobal.NumFormat(info.kill_sum);
        _score.text = GLobal.NumFormat(info.reward_score);
    }
}
