/*
 * Looks up particle matrix stat rows by attribute id and classifies attributes as high-level: a
 * nonzero id whose row has a non-empty matrix_name. GetData throws on an unknown id, so every
 * helper here throws for ids missing from the table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataParticleM
{
    private Dictionary<int, cfg_particle_matrix_stat> _data;

    public void Init(Dictionary<int, cfg_particle_matrix_stat> data)
    {
        _data = data;
    }

    public cfg_particle_matrix_stat GetData(int id)
    {
        _data.TryGetValue(id, out var v);
        if (v == null)
        {
            throw new Exception("cfg_particle_matrix_stat can't find id " + id);
        }

        return v;
    }

    public string GetAttrName(int attrId)
    {
        var data = GetData(attrId);
        return data.matrix_name;
    }

    public string GetParticleMNameByMainAttr(int attrId)
    {
        var data = GetData(attrId);
        return data.matrix_name;
    }

    public bool IsHighLvAttr(int attr)
    {
        var data = GetData(attr);
        // GetData runs before the zero test, so id 0 must exist in the table or this throws.
        return attr != 0 && !string.IsNullOrEmpty(data.matrix_name);
    }

    public int GetMainAttrId(List<int> Attr)
    {
        // The -1 sentinel marks that no high-level attribute was found and is returned as 0.
        // Otherwise the largest high-level id wins; for example, with [3,7,5] where 7 has no
        // matrix_name, the result is 5.
        int ret = -1;
        for (int i = 0; i < Attr.Count; i++)
        {
            int atrr = Attr[i];
            if (IsHighLvAttr(atrr) && atrr > ret)
            {
                ret = atrr;
            }
        }

        if (ret != -1)
        {
            return ret;
        }

        return 0;
    }

    public int GetHighLvAttrCount(List<int> Attr)
    {
        int ret = 0;
        for (int i = 0; i < Attr.Count; i++)
        {
            if (IsHighLvAttr(Attr[i]))
            {
                ret++;
            }
        }

        return ret;
    }

    public Sprite GetIcon(int attrId, int qua)
    {
        var d = GetData(attrId);
        var icon = d.icon1;
        // Quality 5 uses icon2, and every other quality uses icon1.
        if (qua == 5)
        {
            icon = d.icon2;
        }

        var icon2 = JDResources.Load<Sprite>("Equip/" + icon);
        return icon2;
    }

    public Sprite GetTransparentIcon(int attrId)
    {
        var d = GetData(attrId);
        var icon = d.icon3;
        return JDResources.Load<Sprite>("Equip/" + icon);
    }
}
