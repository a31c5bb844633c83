/*
 * Lists each state's submitted key count and score in a pop-up and rebuilds the list from the
 * given list on every OnShow. All four texts in a row share one colour chosen from that row's
 * rank.
 */
using System.Collections.Generic;
using UnityEngine.UI;

public class _D_SW_StateKeyRank : Dialog
{
    Button _btnOk;
    ListView _listView;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _listView = ListView.Create<_Act2109StateRankItem>(transform.Find("Main/ScrollView"));
        _btnOk = transform.Find<Button>("Main/ButtonOk", true);
    }

    protected override void OnCreate()
    {
        _btnOk.onClick.AddListener(Close);
    }

    public void OnShow(List<P_2109SubmitRank> list)
    {
        _listView.Clear();
        for (int i = 0; i < list.Count; i++)
        {
            _listView.AddItem<_Act2109StateRankItem>().Refresh(list[i]);
        }
    }
}

public class _Act2109StateRankItem : ListItem
{
    JDText _textRank;
    JDText _textState;
    JDText _textKeyNum;
    JDText _textScore;

    public override void OnCreate()
    {
        _textRank = transform.Find<JDText>("TextRank", true);
        _textState = transform.Find<JDText>("TextState", true);
        _textKeyNum = transform.Find<JDText>("TextKeyNum", true);
        _textScore = transform.Find<JDText>("TextScore", true);
    }

    public void Refresh(P_2109SubmitRank rankInfo)
    {
        // The quality value is 7 minus the rank, so rank 1 gives 6 and rank 2 gives 5.
        UnityEngine.Color quaColor = _ColorConfig.GetQuaColor(7 - rankInfo.index);
        _textRank.text = rankInfo.index.ToString();
        _textState.text = Singleton<ServerLeagueList>.Instance.GetLeagueName(rankInfo.state);
        _textKeyNum.text = rankInfo.submit_key.ToString();
        _textScore.text = rankInfo.score.ToString();
        _textRank.color = quaColor;
        _textState.color = quaColor;
        _textKeyNum.color = quaColor;
        _textScore.color = quaColor;
    }
}
