/*
 * Indexes ship stage rows for lookup. Init splits them: rows for ship 50105000 go into _lanliDic
 * keyed by stage and then quality, and all other ships go into _dic keyed by ship_id and then
 * stage. GetData follows the same split, so qua is used only for that one ship. Every missing key
 * throws.
 */
using System;
using System.Collections.Generic;


public class DataShipReform
{
    /// <summary>
    /// ship_id, then stage, then row.
    /// </summary>
    Dictionary<int,Dictionary<int, cfg_ship_stage>> _dic;
    /// <summary>
    /// stage, then qua, then row, only for ship 50105000.
    /// </summary>
    Dictionary<int, Dictionary<int, cfg_ship_stage>> _lanliDic;

    public void Init(List<cfg_ship_stage> list)
    {
        _dic = new Dictionary<int, Dictionary<int, cfg_ship_stage>>();
        _lanliDic = new Dictionary<int, Dictionary<int, cfg_ship_stage>>();
        foreach (var item in list)
        {
            if(item.ship_id == 50105000)
            {
                if(_lanliDic.TryGetValue(item.stage,out var list_qulity))
                {
                    // A repeated (stage, qua) pair throws here. The ship_id branch below throws on
                    // a repeated (ship_id, stage) pair in the same way.
                    list_qulity.Add(item.qua,item);
                }
                else
                {
                    Dictionary<int, cfg_ship_stage> dic = new Dictionary<int, cfg_ship_stage>();
                    dic.Add(item.qua, item);
                    _lanliDic.Add(item.stage, dic);
                }
            }
            else
            {
                if (_dic.TryGetValue(item.ship_id, out var list_stage))
                {
                    list_stage.Add(item.stage, item);
                }
                else
                {
                    Dictionary<int ,cfg_ship_stage> dic =new Dictionary<int, cfg_ship_stage>();
                    dic.Add(item.stage, item);
                    _dic.Add(item.ship_id, dic);
                }
            }
        }
    }

    public cfg_ship_stage GetData(int shipId,int lv,int qua)
    {
        Dictionary<int, cfg_ship_stage> dic;
        if (shipId == 50105000)
        {
            if(_lanliDic.TryGetValue(lv,out dic))
            {
                // The indexer throws KeyNotFoundException when this stage has no row for qua.
                return dic[qua];
            }
            throw new Exception($"error lv {lv},lv should be 1-5");
        }
        // qua is ignored on this path; the stage number alone picks the row.
        if (_dic.TryGetValue(shipId,out dic))
        {
            if(dic.TryGetValue(lv,out cfg_ship_stage data))
            {
                return data;
            }
            throw new Exception($"error lv {lv},lv should be 1-5");
        }
        throw new Exception($"ship id{shipId} is not exist");
    }
}
