/*
 * Holds the coating config and indexes the attribute bonuses each coating grants. Init stores the
 * list and then builds, once, a map from attribute id to a flat array of (coating id, value) pairs
 * parsed from each row's attribute string. GetCoatBuff looks up a pair in that map and scales
 * percentage attributes. The remaining methods search the list directly or load an icon sprite.
 */
using System.Collections.Generic;
using UnityEngine;


public class DataCoating
{
    private List<cfg_coating> _data;
    /// <summary>
    /// Attribute id mapped to an array alternating coating id and raw value, for example {101, 500,
    /// 102, 800} for two coatings.
    /// </summary>
    private Dictionary<int, int[]> _buff;

    public void Init(List<cfg_coating> data)
    {
        _data = data;
        InitBuff();
    }

    private void InitBuff()
    {
        // Built only while _buff is null, so a later Init with new data replaces _data but keeps
        // the first index.
        if (_buff == null)
        {
            _buff = new Dictionary<int, int[]>();

            for (int i = 0; i < _data.Count; i++)
            {
                // Expects entries of the form "attrId|value" separated by commas. An empty or
                // malformed entry makes int.Parse throw FormatException.
                string[] strArr = _data[i].attribute.Split(',');
                if (strArr != null)
                {
                    for (int j = 0; j < strArr.Length; j++)
                    {
                        string[] attributeId_and_value = strArr[j].Split('|');
                        int _id = int.Parse(attributeId_and_value[0]);
                        // Keyed by attribute id; each further coating listing the attribute
                        // appends its own {coatId, value} pair to the array.
                        if (!_buff.ContainsKey(_id))
                        {
                            _buff.Add(_id, new int[] {_data[i].id, int.Parse(attributeId_and_value[1])});
                        }
                        else
                        {
                            int[] old = _buff[_id];
                            int[] arr = new int[old.Length + 2];
                            old.CopyTo(arr, 0);
                            arr[old.Length] = _data[i].id;
                            arr[old.Length + 1] = int.Parse(attributeId_and_value[1]);
                            _buff[_id] = arr;
                        }
                    }
                }
            } 
        }
    }

    public cfg_coating GetData(int id)
    {
        for (int i = 0; i < _data.Count; i++)
        {
            cfg_coating data = _data[i];
            if (data.id == id)
            {
                return data;
            }
        }
        return null;
    }

    public float GetCoatBuff(int currentCoatId, int buffId)
    {
        foreach (KeyValuePair<int, int[]> kv in _buff)
        {
            if (kv.Key == buffId)
            {
                // The pair loop returns the first pair whose coating id matches.
                for (int k = 0; k + 1 < kv.Value.Length; k += 2)
                {
                    if (kv.Value[k] == currentCoatId)
                    {
                        // Percent attributes are divided by 10000, so a raw 1500 becomes 0.15.
                        // Attributes that are not percentages are returned unscaled. No match
                        // returns 0.
                        return kv.Value[k + 1] / ((CommanderConst.IsValuePercent(kv.Key)) ? 10000f : 1);
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Keeps only rows with forever == 1, in list order.
    /// </summary>
    public List<cfg_coating> GetAllInfo()
    {
        List<cfg_coating> coatData = new List<cfg_coating>();
        for (int i = 0; i < _data.Count; i++)
        {
            if (_data[i].forever == 1)
            {
                coatData.Add(_data[i]);
            }
        }
        return coatData;
    }

    public string GetWorldModelId(int coatingId)
    {
        // GetData returns null for an unknown id, so this throws NullReferenceException in that
        // case.
        return GetData(coatingId).display;
    }
    public Sprite GetIcon(string icon)
    {
        return JDResources.Load<Sprite>("World/PlanetIcon/" + icon);
    }
}
