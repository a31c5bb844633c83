/*
 * A non-fullscreen dialog shows the activity 2117 ranking. OnShow requests the rank data from the
 * activity, and all UI is filled inside the callback: one row per ranked player, then the player's
 * own rank, head icon, name and score.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_2117Rank : Dialog
{
    private ListView _listView;

    private JDText _textMyRank;
    private Image _iconHead;
    private JDText _textMyName;
    private JDText _textMyScore;
    private GameObject _objMyRank;
    private Button _btnClose;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _listView = ListView.Create<_Act2117RankItem>(transform.Find("Main/Scrollview"));
        _objMyRank = transform.Find<GameObject>("Main/Me");
        _textMyRank = transform.Find<JDText>("Main/Me/Text_rank");
        _iconHead = transform.Find<Image>("Main/Me/IconRole/Icon");
        _textMyName = transform.Find<JDText>("Main/Me/Text_name");
        _textMyScore = transform.Find<JDText>("Main/Me/Text_score");
        _btnClose = transform.Find<Button>("Main/CloseBtn");
    }

    protected override void OnCreate()
    {
        _btnClose.onClick.AddListener(() => Close());
    }

    public void OnShow()
    {
        ActInfo_2117 actInfo = ActInfo_2117.Instance;
        if(actInfo == null)
            return;

        // Nothing is cleared until the response arrives, so the previous list stays visible while
        // the request is pending.
        actInfo.GetRankInfo((rankInfo) =>
        {
            _listView.Clear();
            for(int i = 0; i < rankInfo.rank_list.Count; ++i)
            {
                P_Act2117Rank item = rankInfo.rank_list[i];
                _listView.AddItem<_Act2117RankItem>().Refresh(item.rank, item.name, item.point, item.state);
            }

            // A my_rank of 0 or less shows the "not ranked" text instead of a number.
            _textMyRank.text = rankInfo.my_rank > 0 ? rankInfo.my_rank.ToString() : Lang.Get("未上榜");
            // The player's own head icon and name come from local PlayerInfo, not from the rank
            // response.
            _iconHead.sprite = Cfg.Role.GetHeadIcon(Singleton<PlayerInfo>.Instance.Info.uphoto, 0);
            _textMyName.text = Singleton<PlayerInfo>.Instance.Info.uname;
            _textMyScore.text = GLobal.NumFormat(rankInfo.my_point);
        });
    }
}

internal class _Act2117RankItem : ListItem
{
    private JDText _textRank;
    /// <summary>
    /// Icon that shows each row's state value from the rank entry.
    /// </summary>
    private _StateFlag _flag;

    private JDText _textName;
    private JDText _textScore;

    public override void OnCreate()
    {
        _textRank = transform.Find<JDText>("Text_rankNum");
        _textName = transform.Find<JDText>("Text_name");
        _textScore = transform.Find<JDText>("Text_score");
        _flag = new _StateFlag(transform.Find<RectTransform>("IconState"));
    }

    public void Refresh(int rank, string name, int score, int state)
    {
        _textRank.text = rank.ToString();
        _textName.text = name;
        _textScore.text = GLobal.NumFormat(score);
        // The row state is passed through to the flag, with the other arguments fixed.
        _flag.SetState(state, false, default(Color), 22);
    }
}
