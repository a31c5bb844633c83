/*
 * Shows one player row in a universe ranking list and orders rows for sorting. OnCreate finds the
 * texts and wires the row click. The military and base columns are optional, so one item type
 * serves prefabs with either column. Refresh copies the rank data into the public properties that
 * CompareTo reads, then writes the texts and the alliance flag.
 */
using UnityEngine.UI;

public class _UniverseRankListItem : ListItem
{
    Text _textRank;
    Text _textPlayer;
    Text _textLevel;
    Text _textMilitaryRank;
    Text _textBase;
    Text _textPpt;
    _StateFlag _union;
    public int Rank { get; private set; }
    public int LeagueId { get; private set; }
    public int Level { get; private set; }
    public int MilitaryRank { get; private set; }
    public int Ppt { get; private set; }
    public string Name { get; private set; }
    Button _btn;
    P_WorldRank _rankData;
    int _tanIndex;

    public void Refresh(P_WorldRank rankData,int tab)
    {
        _tanIndex = tab;
        _rankData = rankData;
        Rank = rankData.rank;
        Level = rankData.ulevel;
        MilitaryRank = rankData.uoffice_lv;
        Ppt = rankData.upower;
        Name = rankData.uname;
        LeagueId = rankData.league_id;
        _textRank.text = Rank.ToString();
        _textLevel.text = string.Format(Lang.Get("Lv.{0}"), Level);
        if(_textMilitaryRank != null)
        {
            // MilitaryRank indexes the name table directly, so it must lie within its bounds. The
            // base column is filled only when no military column exists.
            _textMilitaryRank.text = Constans.MilityLevelName[MilitaryRank]; 
        }
        else if (_textBase != null)
        {
            _textBase.text = GameText.GetBaseName(rankData.@base);
        }
        _textPpt.text = GlobalUtils.NumFormatPower(Ppt);
        _textPlayer.text = Name;
        // The alliance flag takes the rank text's color and font size so it matches the row.
        _union.SetState(LeagueId, true, _textRank.color, _textRank.fontSize);
    }

    public override int CompareTo(object obj)
    {
        // The cast throws if obj is not a _UniverseRankListItem.
        _UniverseRankListItem target = (_UniverseRankListItem)obj;
        // Sorting is ascending by military rank, then power, then level, then first letter of the
        // name. For example, equal ranks with power 500 against 300 return 1.
        if (MilitaryRank != target.MilitaryRank)
        {
            if (MilitaryRank > target.MilitaryRank)
                return 1;
            else
                return -1;
        }
        else if (Ppt != target.Ppt)
        {
            if (Ppt > target.Ppt)
                return 1;
            else
                return -1;
        }
        else if (Level != target.Level)
        {
            if (Level > target.Level)
                return 1;
            else
                return -1;
        }
        else if (Name != target.Name)
        {
            if (Name[0] > target.Name[0])
                return 1;
            else
                return -1;
        }
        return 0;
    }

    public override void OnCreate()
    {
        _textRank = transform.Find<Text>("Busy/Rank", true);
        _textPlayer = transform.Find<Text>("Busy/Player", true);
        _textLevel = transform.Find<Text>("Busy/Lv", true);
        _textMilitaryRank = transform.Find<Text>("Busy/Military", false);
        _textBase = transform.Find<Text>("Busy/Base", false);
        _textPpt = transform.Find<Text>("Busy/Power", true);
        _union = new _StateFlag(transform.Find("Busy/_UnionIcon/Image"));
        _btn = transform.FindButton("Busy", true);
        _btn.onClick.AddListener(() => 
        {
            // Tab 0 opens the player info dialog through OnShow; every other tab uses
            // OnShowBaseInfo. Both get a P_Chat built from the same rank data.
            if(_tanIndex == 0)
            {
                DialogManager.Show<_D_CheckPlayerInfo>().OnShow(new P_Chat {uname = _rankData.uname, uid = _rankData.uid, ustate = _rankData.league_id, ulevel = _rankData.ulevel, basetype = _rankData.@base });
            }
            else
            {
                DialogManager.Show<_D_CheckPlayerInfo>().OnShowBaseInfo(new P_Chat { uname = _rankData.uname, uid = _rankData.uid, ustate = _rankData.league_id, ulevel = _rankData.ulevel, basetype = _rankData.@base });
            }
        });
    }
}
