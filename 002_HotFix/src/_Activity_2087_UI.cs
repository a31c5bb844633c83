/*
 * Fills the activity 2087 panel: title, description, this state's score, a ranked list of states,
 * a countdown, and a button that opens the personal ranking dialog. OnCreate looks up the widgets,
 * then subscribes UpdateTime to the per-second time event and UpdateUI to the shared
 * activity-update event. OnShow redraws the texts for aid 2087 before the time, in that order, so
 * the countdown reads the _actInfo that UpdateUI has just loaded.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel for activity 2087, the planet contention: this state's score, the states ranked by score, and the button
/// to the personal ranking.
/// </summary>
public class _Activity_2087_UI : ActivityUI
{
    private Text _tittleText;
    private Text _timeText;
    private Text _descText;
    private Text _scoreText;
    private ListView _listViewState;
    private Button _btnRank;

    /// <summary>
    /// Update events carry an activity id, and UpdateUI returns early for any id but this one.
    /// </summary>
    private const int _aid = 2087;
    /// <summary>
    /// Replaced on every UpdateUI, and read again each second by UpdateTime for the countdown.
    /// </summary>
    private ActInfo_2087 _actInfo;

    public override void OnCreate()
    {
        base.OnCreate();
        InitData();
        InitListener();
    }

    private void InitData()
    {
        _tittleText = transform.Find<JDText>("TittleText");
        _timeText = transform.Find<JDText>("LeftTime");
        _descText = transform.Find<JDText>("TextDesc");
        _scoreText = transform.Find<JDText>("TextScore");
        _listViewState = ListView.Create<_Act2087StateRankItem>(transform.Find("ScrollView"));
        _btnRank = transform.Find<Button>("ButtonRank");
    }

    private void InitListener()
    {
        _btnRank.onClick.SetListener(() => { DialogManager.Show<_D_Act2087Rank>().OnShow(); });
        EventRemover.AddTimePassSecondEvent(UpdateTime);
        EventRemover.AddEvent<int>(EventCenter.Instance.UpdateActivityUI, UpdateUI);
    }

    public override void OnShow()
    {
        UpdateUI(_aid);
        UpdateTime(TimeManager.ServerTimestamp);
    }

    private void UpdateUI(int aid)
    {
        if (aid != _aid)
        {
            return;
        }
        _actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(_aid) as ActInfo_2087;
        _tittleText.text = _actInfo._name;
        _descText.text = _actInfo._desc;
        _scoreText.text = Lang.Get("本国积分：{0}", GLobal.NumFormat(_actInfo.Score));
        // Clearing first keeps a refresh from stacking a second copy of the rows under the old
        // ones.
        _listViewState.Clear();
        for (int i = 0; i < _actInfo.RankList.Count; i++)
        {
            // The rank is the index plus one, so rows show in RankList order and the first entry
            // is shown as rank 1.
            _listViewState.AddItem<_Act2087StateRankItem>().Refresh(i + 1, _actInfo.RankList[i]);
        }
    }

    private void UpdateTime(long stamp)
    {
        ShowCountdown(_timeText, _actInfo, stamp);
    }
}

/// <summary>
/// One row of the state ranking, showing the rank, the state name and the formatted score.
/// </summary>
public class _Act2087StateRankItem : ListItem
{
    Text _rank;
    Text _name;
    Text _score;

    public override void OnCreate()
    {
        _rank = transform.Find<Text>("TextRank");
        _name = transform.Find<Text>("TextName");
        _score = transform.Find<Text>("TextScore");
    }

    public void Refresh(int rank, P_2087StateRank data)
    {
        _rank.text = rank.ToString();
        _name.text = data.state_name;
        _score.text = GLobal.NumFormat(data.score);
    }
}
