/*
 * Keeps the star formation table and the activity list, and answers name, description and
 * planet-count lookups by formation type. Init also records the smallest and largest formation
 * key. IsTypeExist uses them as a range check rather than a key lookup, so a type between two keys
 * also counts as existing.
 */
using System.Collections.Generic;

public class DataActivity2089
{
    public readonly int ACT_2089 = 2089;
    private Dictionary<int, cfg_act_2089_form> _starForm;
    private List<cfg_act_2089> _actData;

    private int _minId;
    private int _maxId;
    
    public void Init(List<cfg_act_2089> actData, Dictionary<int, cfg_act_2089_form> form)
    {
        _actData = actData;
        _starForm = form;

        foreach (KeyValuePair<int, cfg_act_2089_form> data in _starForm)
        {
            int key = data.Key;
            // 0 stands for unset, so the first key sets both bounds. Example: keys 2, 5 and 9 give
            // 2 and 9.
            if (_minId == 0 || key < _minId)
            {
                _minId = key;
            }

            if (_maxId == 0 || key > _maxId)
            {
                _maxId = key;
            }
        }
    }

    public string GetStarFormationName(int type)
    {
        if (!_starForm.ContainsKey(type))
        {
            return null;
        }
        return _starForm[type].name;
    }

    public string GetStarFormationDesc(int type)
    {
        if (!_starForm.ContainsKey(type))
        {
            return null;
        }
        // The desc string is a format with name as {0} and castle_num as {1}.
        return string.Format(_starForm[type].desc, _starForm[type].name, _starForm[type].castle_num);
    }

    public bool IsTypeExist(int type)
    {
        return type <= _maxId && type >= _minId;
    }

    public int GetFormationPlanetCount(int type)
    {
        if (!_starForm.ContainsKey(type))
        {
            return 0;
        }
        return _starForm[type].castle_num;
    }

    /// <summary>
    /// èŽ·å–æ´»åŠ¨é…ç½®
    /// </summary>
    public List<cfg_act_2089> GetActData()
    {
        return _actData;
    }
    
    /// <summary>
    /// æ ¹æ®ç­‰çº§èŽ·å–å°çƒé…ç½®
    /// </summary>
    public string GetSpawnName(int maxLv)
    {
        // Returns the name of the first row whose max_lv equals the argument exactly, or an empty
        // string.
        for (int i = 0; i < _actData.Count; i++)
        {
            if (_actData[i].max_lv == maxLv)
            {
                return _actData[i].name;
            }
        }

        return string.Empty;
    }
}
