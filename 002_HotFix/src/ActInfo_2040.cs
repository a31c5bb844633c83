using System.Collections.Generic;
using LitJson;

/// <summary>
/// 矿区保护 (ActivityID.MineReserve): the mines (planets) of the activity keep their owner's
/// protection until it ends.
/// </summary>
public class ActInfo_2040 : ActivityInfo
{
    private List<int> _planetIds = new List<int>();

    /// <summary>
    /// avalue: planet_ids, the planets in the activity.
    /// </summary>
    public override void InitUnique()
    {
        if (_data.avalue == null || !_data.avalue.ContainsKey("planet_ids"))
        {
            return;
        }

        _planetIds = JsonMapper.ToObject<List<int>>(_data.avalue["planet_ids"].ToString());
    }

    public bool CheckPlanetIDinAction(int planetId)
    {
        return _planetIds.Contains(planetId);
    }

    public bool CheckMineInAction(int planetId)
    {
        return CheckPlanetIDinAction(planetId);
    }
}
