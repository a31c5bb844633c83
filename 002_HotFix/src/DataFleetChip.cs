/*
 * Serves read-only lookups over the fleet chip config tables passed to Init, plus two indexes
 * built from them: captain ids grouped by a slot/quality/sect key, and a map from a chip to its
 * reform counterpart that fills as it is used. Init must run before any other call, since every
 * method reads the stored tables. Level math walks the level rows of one quality in list order to
 * turn levels into cumulative experience and back. Text helpers localize attribute descriptions
 * through Lang.Get, can prefix the attribute name and wrap values in color tags, and mark captain
 * requirements inactive when the team has none of the listed captains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class DataFleetChip
{
    /// <summary>
    /// Chip rows keyed by chip id; GetChipData and the scans below read from it.
    /// </summary>
    private Dictionary<int, cfg_team_chip> _dic;
    private List<cfg_team_chip_attribute> _listAttri;
    private Dictionary<int, cfg_team_chip_food> _dicFoodExp;
    private List<cfg_team_chip_lv> _listLv;
    private Dictionary<int, cfg_team_chip_material_cost> _dicMaterialCost; // 舰长芯片转换的材料费用
    private Dictionary<int, cfg_team_chip_material_exchange> _dicMaterialGet; // 舰长芯片分解产生的材料
    private Dictionary<int, List<int>> _dicChipChangeArea; // 芯片的舰长转换作用区域，key为slot+quality+sect，value为舰长id列表
    /// <summary>
    /// Filled by GetChipRefactorAfterChange, where -1 records a search that found no counterpart.
    /// Init does not clear it, so entries outlive a new Init call.
    /// </summary>
    private Dictionary<int, int> _dicChipRefactor = new Dictionary<int, int>(); // 芯片的改造版芯片信息 key为芯片id value为改造版芯片id

    private Dictionary<int, cfg_team_chip_reform_cost> _dicRefactorCost;

    public void Init(Dictionary<int, cfg_team_chip> dic, List<cfg_team_chip_attribute> listAttri, Dictionary<int, cfg_team_chip_food> dicFoodExp, List<cfg_team_chip_lv> listLv,
        Dictionary<int, cfg_team_chip_material_cost> dicMaterialCost, Dictionary<int, cfg_team_chip_material_exchange> dicMaterialGet, Dictionary<int, cfg_team_chip_reform_cost> refactorCost)
    {
        _dic = dic;
        _listAttri = listAttri;
        _dicFoodExp = dicFoodExp;
        _listLv = listLv;
        _dicMaterialCost = dicMaterialCost;
        _dicMaterialGet = dicMaterialGet;
        _dicRefactorCost = refactorCost;

        // Every chip adds its key here even when captain_group is empty, so a lookup later finds a
        // list, which may be empty.
        _dicChipChangeArea = new Dictionary<int, List<int>>();
        List<cfg_team_chip> tempChipList = _dic.Values.ToList();
        for (int i = 0; i < tempChipList.Count; ++i)
        {
            cfg_team_chip chip = tempChipList[i];
            // Packs three fields into one int, e.g. slot 2, quality 3, sect 5 gives 2000 + 300 + 5
            // = 2305; GetChipChangeArea rebuilds the same key.
            int conditionSuitSectQual = chip.slot * 1000 + chip.quality * 100 + chip.sect;
            if (!_dicChipChangeArea.ContainsKey(conditionSuitSectQual))
            {
                _dicChipChangeArea.Add(conditionSuitSectQual, new List<int>());
            }

            if (!String.IsNullOrEmpty(chip.captain_group))
            {
                // captain_group is read as one captain id; int.Parse throws FormatException on
                // non-numeric text.
                _dicChipChangeArea[conditionSuitSectQual].Add(int.Parse(chip.captain_group));
            }
        }
    }

    /// <summary>
    /// With canNull false, an unknown id throws instead of returning null.
    /// </summary>
    public cfg_team_chip GetChipData(int id, bool canNull = false)
    {
        if (_dic.ContainsKey(id))
        {
            return _dic[id];
        }
        if (!canNull)
            throw new Exception("can't find fleet chip id = " + id);
        return null;
    }

    /// <summary>
    /// Scans in dictionary enumeration order and returns the first chip matching both sect2 and
    /// suit_id, or null.
    /// </summary>
    public cfg_team_chip GetChipDataBySect2Suit(int sect2,int suit)
    {
        List<cfg_team_chip> tempList = _dic.Values.ToList();
        for (int i = 0; i < tempList.Count; ++i)
        {
            cfg_team_chip data = tempList[i];
            if (data.sect2 == sect2 && data.suit_id == suit)
            {
                return data;
            }
        }
        return null;
    }

    /// <summary>
    /// True when no captain is required, or when any captain on the team is in needCaptain.
    /// </summary>
    public bool CheckCaptainCondition(List<int> needCaptain, int teamId)
    {
        var teamCaptain = Singleton<CaptainInfo>.Instance.GetCaptainByTeamId(teamId);
        if (needCaptain.Count == 0)
            return true;

        for (int i = 0; i < teamCaptain.Count; i++)
        {
            if (needCaptain.Contains(teamCaptain[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Linear search for the row matching both attrId and lv; null if there is none.
    /// </summary>
    public cfg_team_chip_attribute GetChipAttributeData(int attrId, int lv)
    {
        for (int i = 0; i < _listAttri.Count; i++)
        {
            cfg_team_chip_attribute data = _listAttri[i];
            if (data.id == attrId)
            {
                if (data.lv == lv)
                {
                    return data;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Base or hidden attributes give only the localized text with the raw parameters; other
    /// attributes give "[name]" followed by text whose parameters are wrapped in color tags.
    /// </summary>
    public string GetChipAttributeDesc(int attrId, int lv = 1, bool isBaseOrHideAttri = false)
    {
        cfg_team_chip_attribute data = GetChipAttributeData(attrId, lv);
        if (isBaseOrHideAttri)
        {
            return Lang.Get(data.desc, data.desc_params.Split(','));
        }
        else
        {
            return string.Format("[{0}]{1}", data.name, AddValueColor(data.desc, data.desc_params));
        }
    }

    // 取得舰长芯片的主属性信息
    public string GetChipMainAttributeDesc(int chipId)
    {
        // GetChipData throws for an unknown chip. main_attr_group is parsed as a single attribute
        // id and always read at level 1 with no name prefix.
        var chip = GetChipData(chipId);
        int mainAttriId = int.Parse(chip.main_attr_group);
        return GetChipAttributeDesc(mainAttriId, 1, true);
    }

    private string AddValueColor(string langKey, string param)
    {
        // desc_params is a comma list, and each piece becomes one Lang.Get argument, so "5,10"
        // gives two tagged values.
        var args = param.Split(',');
        for (int i = 0; i < args.Length; ++i)
        {
            args[i] = string.Format("<Color=#00ff66>{0}</Color>", args[i]);
        }
        return Lang.Get(langKey, args);
    }

    /// <summary>
    /// Always reads the level 1 row and passes param as a single argument rather than splitting it.
    /// </summary>
    public string GetChipAttributeDesc(int attrId, string param, bool isBaseAttri)
    {
        cfg_team_chip_attribute data = GetChipAttributeData(attrId, 1);
        if (isBaseAttri)
        {
            return Lang.Get(data.desc, param);
        }
        else
        {
            return string.Format("[{0}]{1}", data.name, Lang.Get(data.desc, param));
        }
    }

    /// <summary>
    /// Builds one "old-&gt;new" pair per parameter, e.g. old "5,10" and new "8,15" give 5-&gt;8 and
    /// 10-&gt;15, each side in its own color tag.
    /// </summary>
    public string GetChipAttributeNewDesc(int attrId, int oldLv, int newLv, bool isBaseAttri = false)
    {
        cfg_team_chip_attribute data = GetChipAttributeData(attrId, oldLv);
        cfg_team_chip_attribute nextData = GetChipAttributeData(attrId, newLv);

        string[] oldParams = data.desc_params.Split(',');//原芯片的，旧属性
        string[] newParams = nextData.desc_params.Split(',');//需要升级的，芯片升级后属性

        List<string> list = new List<string>();
        // The count follows the old level's parameters, and the text and name come from the new
        // level's row.
        for (int i = 0; i < oldParams.Length; i++)
        {
            list.Add(string.Format("<Color=#00ff66>{0}</Color>-><Color=#ffcc00>{1}</Color>", oldParams[i], newParams[i]));
        }
        if (isBaseAttri)
        {
            return Lang.Get(nextData.desc, list.ToArray());
        }
        else
            return string.Format("[{0}]{1}", nextData.name, Lang.Get(nextData.desc, list.ToArray()));
    }

    /// <summary>
    /// Level 0 or showLV false gives the bare name; otherwise lv 3 gives "name +3".
    /// </summary>
    public string GetChipName(int chipId, int lv = 0, bool showLV = true)
    {
        if (lv == 0 || !showLV)
        {
            return GetChipData(chipId).name;
        }
        else
        {
            return string.Format("{0} +{1}", GetChipData(chipId).name, lv);
        }
    }

    public Sprite GetChipIcon(int chipId)
    {
        return JDResources.Load<Sprite>("Item/" + GetChipData(chipId).icon);
    }

    /// <summary>
    /// Uses the first chip of that sect in dictionary enumeration order; null if the sect has no
    /// chip.
    /// </summary>
    public Sprite GetSectChipIcon(int sect)
    {
        var tempList = _dic.Values.ToList();
        for (int i = 0; i < tempList.Count; ++i)
        {
            var tempData = tempList[i];
            if (tempData.sect == sect)
            {
                return GetChipIcon(tempData.id);
            }
        }

        return null;
    }

    /// <summary>
    /// Passes teamId -1, which skips the team check, so the text never gets the inactive marker.
    /// Captain id 0 gives an empty string.
    /// </summary>
    public string GetNeedCaptainDesc(int captain_id)
    {
        if (captain_id == 0)
        {
            return string.Empty;
        }
        else
        {
            List<int> needCaptain = new List<int> { captain_id };
            return GetNeedCaptainDesc(-1, needCaptain);
        }
    }

    public string GetNeedCaptainDesc(int captain_id, int teamId)
    {
        if (captain_id == 0)
        {
            return string.Empty;
        }
        else
        {
            List<int> needCaptain = new List<int> { captain_id };
            return GetNeedCaptainDesc(teamId, needCaptain);
        }
    }

    /// <summary>
    /// Joins the captains' names after a localized label and adds a localized inactive marker when
    /// teamId is 0 or more and the team has none of them. An empty list gives an empty string.
    /// </summary>
    public string GetNeedCaptainDesc(int teamId, List<int> needCaptainList)
    {
        StringBuilder desc = new StringBuilder();
        desc.Append(Lang.Get("舰长："));
        int activeNum = 0;
        for (int i = 0; i < needCaptainList.Count; i++)
        {
            int captainId = needCaptainList[i];//可能有多个候选
            // The separator goes before every name except the first.
            if (activeNum > 0)
            {
                desc.Append("、");
            }
            desc.Append(Cfg.Captain.GetCaptainName(captainId));
            ++activeNum;
        }

        if (activeNum > 0)
        {
            if (teamId >= 0 && !CheckCaptainCondition(needCaptainList, teamId))
            {
                desc.Append(Lang.Get("<color=#ff0000>(未生效)</color>"));
            }
            return desc.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// Looks up the row one level above lv, e.g. lv 3 with quality 2 returns the exp of the level 4
    /// row of quality 2; 0 if there is none.
    /// </summary>
    public int GetGradeUpMaxExp(int lv, int qua)
    {
        ++lv;
        for (int i = 0; i < _listLv.Count; i++)
        {
            cfg_team_chip_lv data = _listLv[i];
            if (data.lv == lv && data.quality == qua)
            {
                return data.exp;
            }
        }
        return 0;
    }

    //获取到的lv经历时所拥有的总经验
    public int GetTotalExpToLv(int lv, int qua)
    {
        int totalExp = 0;
        for (int i = 0; i < _listLv.Count; i++)
        {
            cfg_team_chip_lv data = _listLv[i];
            if (data.lv <= lv && data.quality == qua)
            {
                totalExp += data.exp;
            }
        }
        return totalExp;
    }

    public int GetQuality(int chipId)
    {
        return GetChipData(chipId).quality;
    }

    /// <summary>
    /// Adds row exp in list order while the total stays within exp. With rows of 100 (lv 1) and 200
    /// (lv 2), exp 250 takes lv 1 (total 100), then stops because 300 exceeds 250, returning 1.
    /// Below the first row it returns 0.
    /// </summary>
    public int GetCurLv(int exp, int qua)
    {
        int cur = 0;
        int lvTemp = 0;
        for (int i = 0; i < _listLv.Count; i++)
        {
            cfg_team_chip_lv data = _listLv[i];
            if (data.quality == qua)
            {
                if (cur + data.exp <= exp)
                {
                    cur += data.exp;
                    lvTemp = data.lv;
                }
                else
                {
                    return lvTemp;
                }
            }
        }
        return lvTemp;
    }

    //投喂的芯片产生的经验
    public int GetCostExp(int chipId, int lv)
    {
        cfg_team_chip data = GetChipData(chipId);
        int qua = data.quality;
        if (data.is_dog_food > 0)
        {
            return GetFoodExpByQua(qua);
        }

        for (int i = 0; i < _listLv.Count; i++)
        {
            cfg_team_chip_lv lvData = _listLv[i];
            if (lvData.lv == lv && lvData.quality == qua)
            {
                return lvData.split_exp;
            }
        }
        return 0;
    }

    /// <summary>
    /// Keeps a running total of exp for this chip's quality and returns the level below the first
    /// row that pushes it past exp: rows 100 (lv 1) and 200 (lv 2) with exp 150 reach 300 at lv 2,
    /// so 1 is returned. If the total never passes exp, max_level is returned.
    /// </summary>
    public int GetLvByExp(int chipId, int exp)
    {
        int curLv = 0;
        int qua = GetQuality(chipId);
        for (int i = 0; i < _listLv.Count; i++)
        {
            cfg_team_chip_lv data = _listLv[i];
            if (data.quality == qua)
            {
                curLv += data.exp;
            }
            if (curLv > exp)
            {
                return data.lv - 1;
            }
        }
        return GetChipData(chipId).max_level;
    }

    public int GetBuffType(int attrId)
    {
        // Reads the level 1 row of the attribute.
        return GetChipAttributeData(attrId, 1).client_buff_type;
    }

    /// <summary>
    /// Results follow dictionary enumeration order.
    /// </summary>
    public List<cfg_team_chip> GetChipByType(int sect)
    {
        List<cfg_team_chip> result = new List<cfg_team_chip>();
        foreach (var pair in _dic)
        {
            if (pair.Value.sect == sect)
            {
                result.Add(pair.Value);
            }
        }
        return result;
    }

    public List<cfg_team_chip> GetChipByTypeAndQuality(int sect, int qua)
    {
        List<cfg_team_chip> result = new List<cfg_team_chip>();
        foreach (var pair in _dic)
        {
            if (pair.Value.sect == sect && pair.Value.quality == qua)
            {
                result.Add(pair.Value);
            }
        }
        return result;
    }

    /// <summary>
    /// Keyed by quality; 0 when no food row exists.
    /// </summary>
    public int GetFoodExpByQua(int qua)
    {
        cfg_team_chip_food data;
        if (_dicFoodExp.TryGetValue(qua, out data))
        {
            return data.split_exp;
        }
        return 0;
    }

    /// <summary>
    /// Only dog food chips return false.
    /// </summary>
    public bool CheckGradeUp(int chip_id, int lv)
    {
        var data = GetChipData(chip_id);
        return data.is_dog_food == 0;
    }

    public string GetNameTag(int chipId)
    {
        var data = GetChipData(chipId);
        // Returns the name text before the first '-', or the whole name when there is none.
        var strings = data.name.Split('-');
        return strings[0];
    }

    #region 舰长芯片转换/拆解/改造
    // 所需要的道具
    public P_Item GetMaterialCostByChipChange(int chip_id)
    {
        // The cost table is keyed by quality, so a quality with no row throws
        // KeyNotFoundException; only the first parsed item is returned.
        int quality = GetQuality(chip_id);
        var materials = GlobalUtils.ParseItem(_dicMaterialCost[quality].cost_material);
        //目前只有一个
        return materials[0];
    }

    // 拆解后获得的道具
    public P_Item GetMaterialRewardByChipBreak(int chip_id)
    {
        // Null when the quality's get_material is empty; a quality with no row throws.
        int quality = GetQuality(chip_id);
        //这里也只有一个
        if (String.IsNullOrEmpty(_dicMaterialGet[quality].get_material))
        {
            return null;
        }
        return GlobalUtils.ParseItem(_dicMaterialGet[quality].get_material)[0];
    }

    // 获取可更换的区域
    public List<int> GetChipChangeArea(int chip_id, int originCaptain)
    {
        // Rebuilds the Init key, then returns the captains of chips sharing slot, quality and
        // sect, minus originCaptain; duplicates in the list are kept.
        cfg_team_chip data = GetChipData(chip_id);
        int conditionSuitSectQual = data.slot * 1000 + data.quality * 100 + data.sect;
        List<int> changeList = _dicChipChangeArea[conditionSuitSectQual];

        List<int> result = new List<int>();
        for (int i = 0; i < changeList.Count; ++i)
        {
            if (changeList[i] != originCaptain)
            {
                result.Add(changeList[i]);
            }
        }
        return result;
    }

    // 获取改造版芯片，如果没有则返回null
    public cfg_team_chip GetChipRefactorAfterChange(int chip_id)
    {
        // A cached -1 means an earlier search found nothing, so null is returned without scanning
        // again.
        if (_dicChipRefactor.ContainsKey(chip_id))
        {// 找过该芯片了
            int refactorChipId = _dicChipRefactor[chip_id];
            if (refactorChipId > 0)
            {
                return GetChipData(refactorChipId);
            }
            return null;
        }
        // 还没找过该芯片，寻找相应的改造版芯片
        cfg_team_chip data = GetChipData(chip_id);
        // Chips with reform_code 0 or below return null and are not cached.
        if (data.reform_code <= 0)
        {
            return null;
        }

        // Code 1 looks for 2 and any other positive code looks for 1, e.g. code 2 gives 1.
        int another_code = data.reform_code == 1 ? 2 : 1;
        // 寻找相同 sect slot quality但reform code 不同的芯片
        var tempList = _dic.Values.ToList();
        for (int i = 0; i < tempList.Count; ++i)
        {
            cfg_team_chip another_data = tempList[i];
            if (another_data.sect == data.sect && another_data.slot == data.slot &&
                another_data.quality == data.quality && another_data.reform_code == another_code)
            {
                // Caches the first match in dictionary enumeration order.
                _dicChipRefactor.Add(chip_id, another_data.id);
                return another_data;
            }
        }
        _dicChipRefactor.Add(chip_id, -1);
        return null;
    }

    // 取得改造所需要的道具
    public int GetChipRefactorCostItem(int qua)
    {
        // 0 when the quality has no reform cost row.
        if (_dicRefactorCost.ContainsKey(qua))
        {
            return _dicRefactorCost[qua].need_item;
        }
        return 0;
    }
    #endregion
}
