/*
 * Looks up captain group skill rows by skill id and level, or by attribute name, using linear
 * scans over the list passed to Init, and formats their values for display.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataCaptainGroupSkill
{
    private List<cfg_captain_group_skill> Data;

    public void Init(List<cfg_captain_group_skill> data)
    {
        Data = data;
    }

    public cfg_captain_group_skill GetData(int sid, int lv)
    {
        // Returns the first matching row, or null when none matches; the callers below read fields
        // from the result, so they need an existing pair.
        for (int i = 0; i < Data.Count; ++i)
        {
            if (Data[i].sid == sid && Data[i].lv == lv)
            {
                return Data[i];
            }
        }
        return null;
    }

    public float BuffValueShow(cfg_captain_group_skill data)
    {
        // Percent values are stored times 100: 250 shows as 2.5.
        if (data.is_percent) return (float)(data.value / 100d);
        return data.value;
    }

    public int BuffRealValue(cfg_captain_group_skill data)
    {
        return data.value;
    }

    public int BuffRealValue(int sid, int lv)
    {
        var data = GetData(sid, lv);
        return data.value;
    }

    public string GetDesc(int sid, int lv)
    {
        var data = GetData(sid, lv);
        // dec is a format string whose {0} receives the display value.
        return string.Format(data.dec, BuffValueShow(data));
    }

    public cfg_captain_group_skill GetData(string attr)
    {
        for (int i = 0; i < Data.Count; ++i)
        {
            if (Data[i].attribute.Equals(attr))
            {
                return Data[i];
            }
        }
        return null;
    }

    public int GetMaxLvBySid(int sid)
    {
        int lv = 0;
        for (int i = 0; i < Data.Count; ++i)
        {
            // Counts rows with that sid, which equals the top level only when its levels run from
            // 1 without gaps or repeats.
            if (Data[i].sid == sid)
            {
                lv++;
            }
        }
        return lv;
    }

    public string GetAttr(int sid, int lv)
    {
        var data = GetData(sid, lv);
        return data.attribute;
    }
}
