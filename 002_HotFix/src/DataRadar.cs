/*
 * Wraps the radar table. Init also records, for each radar name, the lowest id that carries it,
 * and GetBaseId reads that mapping. The skill helpers split extra_attr_group on commas. An id from
 * 1000 to 1999 counts as a main skill and an id from 2000 to 2999 as a secondary skill, and the
 * first match wins. The "Got" variants read the same ranges from the keys of owned radar data in
 * RadarInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataRadar
{
    public Dictionary<int, cfg_radar> Data { get; private set; }

    public void Init(Dictionary<int, cfg_radar> data)
    {
        Data = data;
        foreach (var v in data.Values)
        {
            SaveNameBaseId(v);
        }
    }

    /// <summary>
    /// Entries persist across Init calls because this map is never cleared.
    /// </summary>
    private Dictionary<string, int> _nameBaseId = new Dictionary<string, int>(70);

    /// <summary>
    /// Keeps the smallest id per name. For example, ids 62305 and 62301 sharing a name map to
    /// 62301.
    /// </summary>
    private void SaveNameBaseId(cfg_radar v)
    {
        if (!_nameBaseId.ContainsKey(v.name))
        {
            _nameBaseId.Add(v.name, v.id);
        }
        else
        {
            var tmp = _nameBaseId[v.name];
            if (v.id < tmp)
            {
                _nameBaseId[v.name] = v.id;
            }
        }
    }

    public cfg_radar GetData(int id)
    {
        Data.TryGetValue(id, out var v);
        if (v == null)
        {
            throw new KeyNotFoundException("Can't find the cfg_radar data, tid = " + id);
        }

        return v;
    }

    public string GetName(int id)
    {
        var d = GetData(id);
        return d.name;
    }

    public string GetDesc(int id)
    {
        var d = GetData(id);
        return d.desc;
    }

    public int GetQuailty(int id)
    {
        var d = GetData(id);
        return d.quailty;
    }

    public Sprite GetIcon(int id)
    {
        var d = GetData(id);
        string iconPath = "Equip/" + d.icon.ToString();
        // An icon value below 1000 loads the fixed sprite 62210 instead of its own path.
        if (d.icon < 1000)
        {
            return JDResources.Load<Sprite>("Equip/" + 62210);
        }

        return JDResources.Load<Sprite>(iconPath);
    }

    public Sprite GetIcon2(int id)
    {
        var d = GetData(id);
        string iconPath = "Equip/" + d.icon2.ToString();
        if (string.IsNullOrEmpty(d.icon2.ToString()))
        {
            return JDResources.Load<Sprite>("Equip/" + 63200);
        }

        return JDResources.Load<Sprite>(iconPath);
    }

    public bool GetMasterSkill(int id, ref string name)
    {
        var d = GetData(id);
        // Every comma-separated entry must parse as an integer. An empty field splits into one
        // empty entry, and int.Parse throws on it.
        var exs = d.extra_attr_group.Split(',');
        foreach (string kvpair in exs)
        {
            if (int.Parse(kvpair) >= 1000 && int.Parse(kvpair) < 2000)
            {
                name = Cfg.RadarAttribute.GetName(int.Parse(kvpair));
                return true;
            }
        }

        return false;
    }

    public bool GetSecSkills(int id, ref string name)
    {
        var d = GetData(id);
        var exs = d.extra_attr_group.Split(',');
        foreach (string kvpair in exs)
        {
            if (int.Parse(kvpair) >= 2000 && int.Parse(kvpair) < 3000)
            {
                name = Cfg.RadarAttribute.GetName(int.Parse(kvpair));
                return true;
            }
        }

        return false;
    }

    public bool GetGotMasterSkill(int id, ref string name)
    {
        // This reads the player's radar record instead of the config. With no record for the id,
        // it returns false and leaves name unchanged.
        var d = Singleton<RadarInfo>.Instance.GetRadarInfoById(id);
        if (d == null)
        {
            return false;
        }

        foreach (string kvpair in d._extraAttr.Keys)
        {
            if (int.Parse(kvpair) >= 1000 && int.Parse(kvpair) < 2000)
            {
                name = Cfg.RadarAttribute.GetName(int.Parse(kvpair));
                return true;
            }
        }

        return false;
    }

    public bool GetGotSecSkill(int id, ref string name)
    {
        var d = Singleton<RadarInfo>.Instance.GetRadarInfoById(id);
        if (d == null)
        {
            return false;
        }

        foreach (string kvpair in d._extraAttr.Keys)
        {
            if (int.Parse(kvpair) >= 2000 && int.Parse(kvpair) < 3000)
            {
                name = Cfg.RadarAttribute.GetName(int.Parse(kvpair));
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns 0 when no entry falls in the 1000–1999 range.
    /// </summary>
    public int GetMainSkillId(int id)
    {
        var d = GetData(id);
        var exs = d.extra_attr_group.Split(',');
        foreach (string kvpair in exs)
        {
            if (int.Parse(kvpair) >= 1000 && int.Parse(kvpair) < 2000)
            {
                return int.Parse(kvpair);
            }
        }

        return 0;
    }

    public int GetSecSkillId(int id)
    {
        var d = GetData(id);
        var exs = d.extra_attr_group.Split(',');
        foreach (string kvpair in exs)
        {
            if (int.Parse(kvpair) >= 2000 && int.Parse(kvpair) < 3000)
            {
                return int.Parse(kvpair);
            }
        }

        return 0;
    }

    /// <summary>
    /// GetName throws for an unknown id. TryGetValue leaves baseId at 0 when the name is absent.
    /// </summary>
    public int GetBaseId(int id)
    {
        var name = GetName(id);
        var baseId = 0;
        _nameBaseId.TryGetValue(name, out baseId);
        return baseId;
    }
}
