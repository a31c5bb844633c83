/*
 * Stage row with translated mname and sign texts. GetPos parses the "x,y" pos string into a cached
 * StagePos, and row exposes its y part.
 */
using System;

/// <summary>
/// StagePos is a value type, so an unset StagePos field is (0,0).
/// </summary>
public struct StagePos
{
    public int x;
    public int y;
    public StagePos(int _x, int _y)
    {
        x = _x;
        y = _y;
    }
}

[Serializable]
public class cfg_rebel_dungeon
{
    public int mid { get; set; }

    private string _mname;
    public string mname
    {
        get { return Lang.TranslateFromDb(_mname); }
        set { _mname = value; }
    }
    public string pos { get; set; }
    public string monst { get; set; }

    private string _sign;
    public string sign
    {
        get { return Lang.TranslateFromDb(_sign); }
        set { _sign = value; }
    }

    public string m_get_first { get; set; }
    public int type { get; set; }

    public int chapter { get; set; }
    public string ship_reward { get; set; }

    private StagePos _stagePos;
    /// <summary>
    /// A public field that nothing in this class sets.
    /// </summary>
    public P_RebelShipReward reward;

    public int unlock_pos { get; set; }
    public int sign_chapter_group { get; set; }

    public string power_up_way { get; set; }

    public StagePos GetPos()
    {
        // (0,0) means not yet parsed, so a stage whose pos is "0,0" is parsed again on every call.
        if (_stagePos.x == 0 && _stagePos.y == 0)
        {
            string[] poss = this.pos.Split(',');
            // For example, pos "4,9" gives x 4, y 9 and row 9; a pos without a comma, or with
            // non-numbers, throws.
            _stagePos = new StagePos(int.Parse(poss[0]), int.Parse(poss[1]));
        }

        return _stagePos;
    }

    public int row
    {
        get
        {
            return GetPos().y;
        }
    }
}
