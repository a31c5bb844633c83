/*
 * Client record of one farm resource and the tile it sits on, with a cached config lookup and a
 * conversion to a world unit for display.
 */
using UnityEngine;

public class P_FarmRes
{
    public int ver;
    public int id;
    public int uid;
    public int resid;
    public int status;//状态返回0=空闲,1=采集中,2=已完成
    public long start_ts;
    public long finish_ts;
    public long refresh_ts;
    public int planet_id;
    cfg_user_map_res detail;

    public Vector2 pos {
        get {
            return Vector2Extension.VectorForPlanetID(planet_id);
        }
    }

    public cfg_user_map_res GetDetailInfo()
    {
        if (this.detail == null)
        {
            // A resid below 1 is looked up as 1, and the result is cached after the first call.
            this.detail = Cfg.FarmRes.GetDetail(Mathf.Max(1, this.resid));
        }
        return this.detail;
    }

    public bool IsSame(P_FarmRes p)
    {
        // Timestamps and resid are not compared, so only a change of id or status counts as
        // different.
        return p.id == this.id && p.status == this.status;
    }

    public P_WorldUnitInfo ToWorldUnitInfo()
    {
        var info = new P_WorldUnitInfo();
        info.planet_id = planet_id;
        Vector2 pos = this.pos;
        info.pos_x = (int)pos.x;
        info.pos_y = (int)pos.y;
        info.cqr_uid = id;
        info.land_type = GetDetailInfo().land_type;
        info.land_lv = GetDetailInfo().land_lv;


        // detail is read directly here; the GetDetailInfo calls above have filled it.
        if (detail.name_type == 1)
        {
            info.planet_name2 = GetDetailInfo().output;
        }
        else
        {
            info.planet_name2 = GetDetailInfo().name;
        }
        return info;
    }

}
