/*
 * Answers lookups over the task, event and equipment tables passed to Init. The event and task
 * getters scan every value for a matching e_id or tid and throw KeyNotFoundException when none is
 * found, while GetFragPossibilityById looks the event up by dictionary key. GetUpCondition and
 * GetEquipMaxLv read the equipment list, and GetEquipMaxLv takes the e_lv of its last row as the
 * maximum.
 */
using System.Collections.Generic;

public class DataActivity2095
{
    private Dictionary<int, cfg_act_2095_task> _act2095Tasks;
    private Dictionary<int, cfg_act_2095_event> _act2095Events;
    private List<cfg_act_2095_equip> _act2095Equip;

    public void Init(Dictionary<int, cfg_act_2095_task> tasks, Dictionary<int, cfg_act_2095_event> events, List<cfg_act_2095_equip> equips)
    {
        _act2095Tasks = tasks;
        _act2095Events = events;
        _act2095Equip = equips;
    }
    
    public cfg_act_2095_event GetEventInfoById(int id)
    {
        foreach (var item in _act2095Events)
        {
            if (id == item.Value.e_id)
            {
                return item.Value;
            }
        }
        
        throw new KeyNotFoundException("Can't find cfg_act_2095_event data,id = " + id);
    }
    
    public cfg_act_2095_task GetAct2095Task(int id)
    {
        foreach (var item in _act2095Tasks)
        {
            if (id == item.Value.tid)
            {
                return item.Value;
            }
        }
        
        throw new KeyNotFoundException("Can't find cfg_act_2095_task data,id = " + id);
    }

    public int GetFragPossibilityById(int id)
    {
        // Checks rand_reward first and reads its third field when the first field is 70058. It
        // then checks the weight_reward items and reads Extra. The value is scaled by 100/10000,
        // so 2500 becomes 25, and integer division drops fractions, so 150 gives 1.
        if (_act2095Events.TryGetValue(id, out var cfg))
        {
            if (!string.IsNullOrEmpty(cfg.rand_reward))
            {
                var rewardFields = cfg.rand_reward.Split('|');
                if (int.Parse(rewardFields[0]) == 70058)
                {
                    return int.Parse(rewardFields[2]) * 100 / 10000;
                }
            }
            if (!string.IsNullOrEmpty(cfg.weight_reward))
            {
                P_Item[] items = GlobalUtils.ParseItem(cfg.weight_reward);
                for (int i = 0; i < items.Length; i++)
                {
                    if (items[i].Id == 70058)
                    {
                        return items[i].Extra * 100 / 10000;
                    }
                }
            }
        }
        // 0 covers an unknown id and an event without a matching item.
        return 0;
    }
    
    public int GetEventTypeById(int id)
    {
        foreach (var item in _act2095Events)
        {
            if (item.Value.e_id == id)
            {
                return item.Value.e_type;
            }
        }
        
        throw new KeyNotFoundException("Can't find cfg_act_2095_event data,id = " + id);
    }
    
    /// <summary>
    /// èŽ·å–å‡çº§é‡‘é¢
    /// </summary>
    public int GetUpCondition(int type,int lv)
    {
        // Levels of 0 and below cost nothing.
        if (lv <= 0)
            return 0;
        int minusLv = lv + 1; //é…ç½®ä¸­æ²¡æœ‰0çº§çš„è£…å¤‡ï¼Œå¦‚æ¶ˆè€—100å‡ï¼Œå®žé™…ä¸ŠæœåŠ¡å™¨ç»™çš„æ˜¯40ï¼Œå‡ä¸€çº§æ¶ˆè€—60
        // The cost for level lv comes from the row one level higher. Example: lv 3 reads the row
        // of that type with e_lv 4.
        for (int i = 0; i < _act2095Equip.Count; i++)
        {
            if (type == _act2095Equip[i].e_type && minusLv == _act2095Equip[i].e_lv)
            {
                var conditionFields = _act2095Equip[i].up_condition.Split('|');
                // The last |-separated field of up_condition is the amount. A type and level with
                // no row give 0.
                return int.Parse(conditionFields[conditionFields.Length - 1]);
            }
        }

        return 0;
    }

    /// <summary>
    /// èŽ·å–è£…å¤‡æœ€å¤§ç­‰çº§
    /// </summary>
    public int GetEquipMaxLv()
    {
        return _act2095Equip[_act2095Equip.Count - 1].e_lv;
    }
}
