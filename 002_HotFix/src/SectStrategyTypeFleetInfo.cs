/*
 * Plain data shapes for the fleet reply: one entry per rank, holding a tag and its list of captain
 * records.
 */
using System.Collections.Generic;

public class SectStrategyTypeFleetInfo
{
    public int rank;
    public string sect_tag;
    public List<SectStrategyCaptainInfo> ship_info;
    
}

public class SectStrategyCaptainInfo
{
    public int captain_id;
    public int radar_id;
    public bool special_tag;
    public int seq;
    public int skill3;
    public int skill4;
}
