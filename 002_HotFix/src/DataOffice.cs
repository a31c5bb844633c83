/*
 * Looks up office level rows and derives the office name, the next level, the icon and the maximum
 * level from them.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataOffice
{
    private Dictionary<int, cfg_lv_office> _data;

    public void Init(Dictionary<int, cfg_lv_office> data)
    {
        _data = data;
    }

    public string GetOfficeName(int officeLv)
    {
        var d = GetOfficeData(officeLv);
        return d.office_name;
    }

    public cfg_lv_office GetOfficeData(int officeLv)
    {
        _data.TryGetValue(officeLv, out var v);
        if (v == null)
        {
            // A missing level throws, so GetOfficeName also throws for it.
            throw new KeyNotFoundException("Can't find the office data, office_lv = " + officeLv);
        }

        return v;
    }

    public cfg_lv_office GetNextOfficeData(int officeLv)
    {
        // At the top level there is no row for officeLv + 1, and null is returned.
        _data.TryGetValue(officeLv + 1, out var v);
        if (v == null)
        {
            return null;
        }

        return v;
    }

    public Sprite GetOfficeIcon(int officeLv)
    {
        // The icon id is 40000 plus the level, clamped to 40001..40024. For example, level 0 loads
        // 40001 and level 30 loads 40024.
        var id = Mathf.Clamp(officeLv + 40000, 40001, 40024);
        return JDResources.Load<Sprite>($"Item/{id}");
    }

    public int GetMaxLv()
    {
        // This equals the highest level only when the keys run without gaps from 0.
        return _data.Count - 1;
    }
}
