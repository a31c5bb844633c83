/*
 * Fills one row of a warning tower table, either as a column header or as a data row. Refresh
 * treats a null info as a request for the header. isHis picks between the battle layout (name,
 * power, fleet, order) and the history layout (name, power, losses, fleet). OnCreate must run
 * first so the text fields and both row colors exist.
 */
using UnityEngine;
using UnityEngine.UI;
public class _TowerInfoItem:ListItem
{
    Text _txtName;
    Text _txtPower;
    Text _txtTeam;
    Text _txtIndex;

    Color _colorDefalut;
    Color _colorInfo;
    P_TowerItemInfo _info;
    public override void OnCreate()
    {
        _txtName = transform.Find<Text>("TextName", true);
        _txtPower = transform.Find<Text>("TextPower", true);
        _txtTeam = transform.Find<Text>("TextSolider", true);
        _txtIndex = transform.Find<Text>("TextIndex", true);
        _colorDefalut = new Color(0f, 0.6f, 1f);
        _colorInfo = new Color(0.6f, 1f, 1f);
    }
    public void Refresh(P_TowerItemInfo info, int index,bool isHis = false,bool hide = true)
    {
        // A header call leaves _info untouched, so it still holds the last data row shown.
        if (info == null)
        {
            if (isHis)
            {
                AddHistoryTitle();
            }
            else
            {
                AddBattleTitle();
            }
            return;
        }
        _info = info;
        if (isHis)
        {
            AddHistroy();
        }
        else
        {
            AddBattle(index);
        }
    }
    void AddBattleTitle()
    {
        _txtName.text = Lang.Get("指挥官");
        _txtPower.text = Lang.Get("战力");
        _txtTeam.text = Lang.Get("舰队");
        _txtIndex.text = Lang.Get("出战顺序");
    }
    void AddHistoryTitle()
    {
        _txtName.text = Lang.Get("指挥官");
        _txtPower.text = Lang.Get("战力");
        _txtTeam.text = Lang.Get("兵损");
        _txtIndex.text = Lang.Get("舰队");
    }
    void AddHistroy()
    {
        _txtName.text = _info.atk_name;
        _txtPower.text = GlobalUtils.NumFormatPower(_info.total_fight);
        // The losses column puts a minus sign before sum_soldier, so 120 shows as -120.
        _txtTeam.text = "-"+ _info.sum_soldier.ToString();
        _txtIndex.text = Singleton<ShipYardInfo>.Instance.GetTeamCustomName(_info.team_id, null);
        // Rows whose is_defeated equals 1 use the default blue; any other value uses the lighter
        // cyan.
        _txtName.color = _info.is_defeated == 1 ? _colorDefalut : _colorInfo;
        _txtPower.color = _info.is_defeated == 1 ? _colorDefalut : _colorInfo;
        _txtTeam.color = _info.is_defeated == 1 ? _colorDefalut : _colorInfo;
        _txtIndex.color = _info.is_defeated == 1 ? _colorDefalut : _colorInfo;

    }
    void AddBattle(int index)
    {
        _txtName.text = _info.atk_name;
        _txtPower.text = GlobalUtils.NumFormatPower(_info.total_fight);
        _txtTeam.text = Singleton<ShipYardInfo>.Instance.GetTeamCustomName(_info.team_id, null);
        // Battle order shows the caller's index as given, with no offset added.
        _txtIndex.text = index.ToString();
        _txtName.color = _colorDefalut;
        _txtPower.color = _colorDefalut;
        _txtTeam.color = _colorDefalut;
        _txtIndex.color = _colorDefalut;
    }
}
