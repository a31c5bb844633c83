/*
 * A ranking row for one league. Refresh caches the rank, level, power and name, and colours the
 * whole row and its flag by rank: first, second and third get quality colours 6, 5 and 4, and
 * every other rank gets colour 2. CompareTo compares this row against a P_SimpleLeagueInfo rather
 * than another row. It orders by power, then level, then ordinal name, and returns 1 when this
 * row's value is higher. OnCreate must run before Refresh, because it finds the text fields and
 * the flag.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 联盟排行榜ITEM
/// </summary>
public class _LeagueRankListItem : ListItem
{
    private Text _textRank;
    private Text _textLevel;
    private Text _textPpt;
    private Text _textCommander;
    private _StateFlag _union;
    public int Rank { get; private set; }
    public int Level { get; private set; }
    public int Power { get; private set; }
    public string Name { get; private set; }
    private P_SimpleLeagueInfo _rankData;

    public void Refresh(P_SimpleLeagueInfo rankData)
    {
        _rankData = rankData;
        Rank = rankData.rank;
        Level = rankData.lv;
        Power = rankData.power;
        Name = rankData.name;

        _textRank.text = "" + this.Rank;
        _textLevel.text = string.Format(Lang.Get("Lv.{0}"), this.Level);
        _textPpt.text = GlobalUtils.NumFormatPower(Power);
        _textCommander.text = rankData.commander_name;
        Color _color;
        switch (this.Rank)
        {
            case 1: _color = _ColorConfig.GetQuaColor(6); break;
            case 2: _color = _ColorConfig.GetQuaColor(5); break;
            case 3: _color = _ColorConfig.GetQuaColor(4); break;
            default: _color = _ColorConfig.GetQuaColor(2); break;
        }
        _textRank.color = _color;
        _textLevel.color = _color;
        _textPpt.color = _color;
        _textCommander.color = _color;
        // The flag gets the row colour and the rank text's font size so that it matches the row.
        _union.SetState(rankData.id, true, _color, _textRank.fontSize);
    }

    public override int CompareTo(object obj)
    {
        // The argument must be a P_SimpleLeagueInfo, or the cast throws InvalidCastException.
        P_SimpleLeagueInfo target = (P_SimpleLeagueInfo)obj;
        if (Power != target.power)
        {
            if (Power > target.power)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
        else if (Level != target.lv)
        {
            if (Level > target.lv)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
        else if (Name != target.name)
        {
            // Ordinal comparison decides ties on name, independent of culture; identical power,
            // level and name return 0.
            if (string.CompareOrdinal(Name, target.name) > 0)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            return 0;
        }
    }

    public override void OnCreate()
    {
        _textRank = transform.Find<Text>("Count");
        _textLevel = transform.Find<Text>("Lv");
        _textPpt = transform.Find<Text>("Power");
        _textCommander = transform.Find<Text>("Commander");
        _union = new _StateFlag(transform.Find("_UnionIcon/Image"));
    }
}
