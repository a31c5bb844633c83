/*
 * Plain data holders: a castle type with a list of land types, each carrying minimum and maximum
 * levels.
 */
using System.Collections.Generic;



public class P_WildSeekData
{
    public int castle_type;
    public List<P_CompassLandTypeData> land_info;
}

public class P_CompassLandTypeData
{
    public int land_type;
    public int max_lv;
    public int min_lv;
}
