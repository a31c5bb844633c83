/*
 * Fills one ranking row with the player's name, count and rank-based reward, and tints the row by
 * rank. OnCreate runs first: it caches the widgets, builds the colour table and wires the row's
 * button. Refresh stores the entry that the click handler later reads to open the player info
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class _RankListItem : ListItem
{
    Text _textRank;
    Text _textName;
    Text _textCount;
    Text _textRewardsCount;
    Image _iconRewards;

    Button _btnPlayerInfo;

    /// <summary>
    /// Six colours: entries 0 to 4 belong to ranks 1 to 5, and the last one covers every rank after
    /// that.
    /// </summary>
    Color[] _color;
    P_RankItem _info;


    public void Refresh(int rank, P_RankItem info)
    {
        // Rank 0 hides the row, so GetRankColor only ever sees ranks of 1 or more.
        if (rank == 0)
        {
            transform.gameObject.SetActive(false);
            return;
        }
        transform.gameObject.SetActive(true);
        _info = info;
        _textRank.text = rank.ToString();
        _textName.text = info.uname;
        _textCount.text = info.count.ToString();
        var item = Cfg.StateReward.GetReward1ByRank(rank);
        _textRewardsCount.text = item.count.ToString();
        _iconRewards.sprite = Cfg.Item.GetItemIcon(item.id);
        var color = GetRankColor(rank);
        _textRank.color = color;
        _textName.color = color;
        _textRewardsCount.color = color;
        _textCount.color = color;
    }

    Color GetRankColor(int rank)
    {
        // Rank 3 reads _color[2], and rank 9 falls back to _color[5].
        return rank <= 5 ? _color[rank - 1] : _color[5];
    }

    public override void OnCreate()
    {
        _textRank = transform.Find<Text>("TextRank");
        _textName = transform.Find<Text>("TextName");
        _textCount = transform.Find<Text>("TextCount");
        _textRewardsCount = transform.Find<Text>("TextPrize");
        _iconRewards = transform.Find<Image>("ImgRewards");

        _btnPlayerInfo = transform.GetComponent<Button>();
        _color = new Color[]{new Color(204/255.0f,51/255.0f,255/255.0f, 1), //紫
                             new Color(255/255.0f,51/255.0f,51/255.0f,1), //红
                             new Color(255/255.0f,204/255.0f,0/255.0f,1), //黄
                             new Color(0/255.0f,255/255.0f,51/255.0f,1), //绿
                             new Color(0/255.0f,204/255.0f,255/255.0f,1),//淡蓝
                            new Color(0.5f,0.9f,255/255.0f,1)};
        // The handler reads _info when clicked, so it always uses the entry from the latest
        // Refresh.
        _btnPlayerInfo.onClick.AddListener(() =>
        {
            // A click before any Refresh does nothing.
            if (_info == null) return;
            var ulevel = Singleton<PlayerInfo>.Instance.Info.league_id;
            // ustate takes the local player's league_id, while the name, uid and level come from
            // the ranked entry.
            DialogManager.Show<_D_CheckPlayerInfo>().OnShow(new P_Chat
            {
                uname = _info.uname,
                uid = _info.uid,
                ustate = ulevel,
                ulevel = _info.ulevel,
            });
        });

    }
}
