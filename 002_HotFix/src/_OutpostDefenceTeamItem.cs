/*
 * One row in the list of units stationed in defence. `Refresh` stores the unit and a callback and
 * writes the order, team name, player name and formatted soldier count. The leave button set up in
 * `OnCreate` sends the revert request for the stored unit and passes the callback through to it.
 */
using UnityEngine.UI;
using UnityEngine;

public class _OutpostDefenceTeamItem : ListItem
{
    private JDText _textOrder;
    private JDText _textName;
    private JDText _textPlayerName;
    private JDText _textHp;
    private UnityEngine.UI.Button _btnLeave;
    private P_2108DefenceUnit _info;
    private System.Action _callback;

    public override void OnCreate()
    {
        _textOrder = transform.Find<JDText>("TextIndex");
        _textName = transform.Find<JDText>("TextTeam");
        _textPlayerName = transform.Find<JDText>("TextName");
        _textHp = transform.Find<JDText>("TextRobot");
        _btnLeave = transform.Find<UnityEngine.UI.Button>("ButtonLeave");

        // The listener reads `_info` and `_callback` at click time, so it acts on whatever
        // `Refresh` last stored. `Refresh` must run before the button can be clicked.
        _btnLeave.onClick.AddListener(() =>
        {
            ActInfo_2108.Instance.Act2108RevertDefence(_info.id, _info.castle_id, _info.land_type, _callback);
        });
    }

    public void Refresh(P_2108DefenceUnit info, int index, System.Action callback)
    {
        _info = info;
        _callback = callback;
        // The index is shown as given; the caller passes it 1-based.
        _textOrder.text = index.ToString();
        _textName.text = GameText.GetFleetCustomDefaultName(info.team_id);
        _textPlayerName.text = info.uname;
        _textHp.text = GLobal.NumFormat(info.soldier);
    }
}
