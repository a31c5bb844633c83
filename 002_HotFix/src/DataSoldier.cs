/*
 * Finds a base type's energy cost. It reads the level of a tech specific to that base from the
 * TechInfo singleton, then scans soldier rows for the first one whose place matches the base and
 * whose tech_lv matches that level.
 */
using System.Collections.Generic;

public class DataSoldier
{
    List<cfg_soldier> _data;

    public void Init(List<cfg_soldier> data)
    {
        _data = data;
    }
    //单位军师
    public float GetErengyCost(BaseType baseType)
    {
        TechInfo t = Singleton<TechInfo>.Instance;
        int tech_lv = 0;
        float td = 0;
        // Each of the four bases reads its own tech id; any other base type leaves tech_lv at 0.
        switch (baseType)
        {
            case BaseType.MainBase:
                tech_lv = t.GetCurrentTechLv(38000); break;
            case BaseType.Moon1:
                tech_lv = t.GetCurrentTechLv(1016000); break;
            case BaseType.Moon2:
                tech_lv = t.GetCurrentTechLv(2016000); break;
            case BaseType.DeadStar:
                tech_lv = t.GetCurrentTechLv(3016000); break;
        }

        for (int i = 0; i < _data.Count; i++)
        {
           cfg_soldier data = _data[i];
            // place is compared with the enum's integer value. When no row matches, the result
            // stays 0.
            if (data.place == (int)baseType && data.tech_lv == tech_lv)
            {
                td = data.cost_energy;
                break;
            }
        }
        return td;
    }
}
