/*
 * Indexes the plating tables: materials and attribute entries by id, suit tiers grouped by suit
 * id, and platings grouped by their suit. The description methods turn these rows into localized,
 * color-tagged text, and GetGildingBuffDesc builds one line per attribute entry through
 * GetGildingLemmaDesc. Two StringBuilders are reused across calls: _sb for buff, suit and
 * equip-type text, and _lemmaSb for a single entry. They are kept apart because an entry is built
 * while _sb is still being filled. Init must run before any lookup.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 镀层
/// </summary>
public class DataGilding
{
    private Dictionary<int, cfg_item_plating> _gildingData;
    private Dictionary<int, cfg_item_plating_attr_entry> _gildingLemmaData;
    private List<cfg_item_plating_suit> _gildingSuitData;
    private List<cfg_item_plating_roll> _gildingRandomData;
    private Dictionary<int, List<cfg_item_plating_suit>> _dicSuitData;
    private Dictionary<int, List<cfg_item_plating>> _dicSuitToItems;
    private List<int> _allGids;

    public P_Item RandomGildingCost
    {
        get
        {
            // The random roll cost is the first item parsed from the first roll row's cost_item;
            // an empty roll list throws here.
            return GlobalUtils.ParseItem(_gildingRandomData[0].cost_item)[0];
        }
    }

    public void Init(Dictionary<int, cfg_item_plating> gildingData, Dictionary<int, cfg_item_plating_attr_entry> lemmaData,
                     List<cfg_item_plating_suit> suitData, List<cfg_item_plating_roll> randomData)
    {
        _gildingData = gildingData;
        _gildingLemmaData = lemmaData;
        _gildingSuitData = suitData;
        _gildingRandomData = randomData;

        _dicSuitData = new Dictionary<int, List<cfg_item_plating_suit>>();
        _dicSuitToItems = new Dictionary<int, List<cfg_item_plating>>();

        for (int i = 0; i < _gildingSuitData.Count; i++)
        {
            var data = _gildingSuitData[i];
            // Suit rows keep their input order within each suit id, and GetSuitData(id,
            // effectCount) relies on that order being ascending by min_suit_num.
            if (!_dicSuitData.ContainsKey(data.id))
                _dicSuitData.Add(data.id, new List<cfg_item_plating_suit>());

            _dicSuitData[data.id].Add(data);
        }

        var platings = _gildingData.Values.ToList();
        for (int i = 0; i < platings.Count; i++)
        {
            var data = platings[i];
            if (!_dicSuitToItems.ContainsKey(data.suit_id))
                _dicSuitToItems.Add(data.suit_id, new List<cfg_item_plating>());

            _dicSuitToItems[data.suit_id].Add(data);
        }

        // Captured once; GetAllGildingIds hands out this same list instance, so a change made by
        // one caller is seen by all later callers.
        _allGids = _gildingData.Keys.ToList();
    }

    public cfg_item_plating GetMatData(int id)
    {
        // Returns null for an unknown id, while GetLemmaData, GetSuitData, GetGildingsInSuit and
        // GetGildingName use the indexer and throw KeyNotFoundException.
        if (_gildingData.ContainsKey(id))
            return _gildingData[id];

        return null;
    }

    public List<int> GetAllGildingIds()
    {
        return _allGids;
    }

    public List<int> GetAllSuitIds()
    {
        return _dicSuitData.Keys.ToList();
    }

    public cfg_item_plating_attr_entry GetLemmaData(int id)
    {
        var lemmaData = _gildingLemmaData[id];
        return lemmaData;
    }

    public List<cfg_item_plating_suit> GetSuitData(int id)
    {
        var suitData = _dicSuitData[id];
        return suitData;
    }

    public List<cfg_item_plating> GetGildingsInSuit(int suiId)
    {
        return _dicSuitToItems[suiId];
    }

    public cfg_item_plating_suit GetSuitData(int id, int effectCount)
    {
        List<cfg_item_plating_suit> suitTiers = _dicSuitData[id];
        cfg_item_plating_suit ret = null;
        // Keeps the last tier whose min_suit_num does not exceed effectCount: with tiers 2,4,6 and
        // effectCount 5 the loop stops at 6 and returns the 4 tier. effectCount 1 returns null,
        // and a negative effectCount never breaks, so it returns the last tier.
        for (int i = 0; i < suitTiers.Count; i++)
        {
            cfg_item_plating_suit data = suitTiers[i];
            if (data.min_suit_num > effectCount && effectCount >= 0) break;
            ret = data;
        }

        return ret;
    }

    public string GetGildingName(int gid)
    {
        return _gildingData[gid].name;
    }

    public string GetGildingBuffDesc(int gid, P_ShipEquip equipInfo)
    {
        var data = this.GetMatData(gid);
        _sb.Length = 0;
        EquipType equipType = EquipType.Undefined;
        // Without equipment info the type stays Undefined, which skips the equip-type check, and
        // quality 5 is assumed for the quality check.
        int equipQua = 5;
        if (equipInfo != null)
        {
            equipType = equipInfo.e_id;
            equipQua = equipInfo.qua;
        }
        return this.GetGildingBuffDesc(gid, equipType, equipQua);
    }

    public string GetGildingBuffDesc(int gid, EquipType equipType, int equipQua)
    {
        var gildingData = this.GetMatData(gid);
        _sb.Length = 0;

        for (int i = 0; i < gildingData.ListLemma.Count; i++)
        {
            int lemmaId = gildingData.ListLemma[i];

            string lemmaDesc = GetGildingLemmaDesc(lemmaId, equipType, equipQua);
            if (!string.IsNullOrEmpty(lemmaDesc))
            {
                _sb.Append(lemmaDesc);

                // The newline follows only a non-empty entry that is not last by index.
                if (i < gildingData.ListLemma.Count - 1)
                    _sb.Append("\n");
            }
        }
        return _sb.ToString();
    }

    private System.Text.StringBuilder _sb = new System.Text.StringBuilder();
    private System.Text.StringBuilder _lemmaSb = new System.Text.StringBuilder();
    public string GetGildingLemmaDesc(int lemmaId, EquipType eId = EquipType.Undefined, int qua = 0)
    {
        // Id 0 is an empty slot and gets the unlock-after-plating text.
        if (lemmaId == 0)
            return Lang.Get("镀层后解锁");

        _lemmaSb.Length = 0;

        var lemmaData = GetLemmaData(lemmaId);
        // The equip-type lock applies only when the entry lists allowed types and a concrete type
        // is given; with Undefined the entry is described as allowed.
        if (lemmaData.ListLimitType.Count > 0 && !lemmaData.ListLimitType.Contains((int)eId) && eId != EquipType.Undefined)
        {
            return Lang.Get("位于正确的战舰装备时解锁");
        }

        // With the default qua of 0, any entry that needs a quality above 0 returns the quality
        // hint instead of buff text.
        if (lemmaData.min_equip_qua > qua)
        {
            return Lang.Get("<color={1}>装备升级至{0}品质解锁</color>", Constans.MatColorName[lemmaData.min_equip_qua], _ColorConfig.GetQuaColorText(lemmaData.min_equip_qua));
        }

        int appendedCount = 0;
        foreach (var item in lemmaData.DicBuff)
        {
            if (appendedCount > 0)
                _lemmaSb.Append(";");

            // Percent buffs are stored in hundredths, so 1250 shows as +12.5%; other buffs print
            // the raw value, and entries are joined by ";".
            bool isPercent = CommanderConst.IsValuePercent(item.Key);
            _lemmaSb.Append(Lang.Get(isPercent ? "{0} +{1}%" : "{0} +{1}",
                                    CommanderConst.GetBuffName(item.Key), isPercent ? (item.Value / (float)100) : item.Value));
            appendedCount++;
        }

        return _lemmaSb.ToString();
    }

    public string GetSuitBuffDesc(int gid, int suitCount)
    {
        if (gid == 0)
            return Lang.Get("镀层后解锁套装技能效果");

        var gildingData = GetMatData(gid);
        return GetSuitBuffDescBySuitId(gildingData.suit_id, suitCount);
    }

    public string GetSuitBuffDescBySuitId(int suitId, int suitCount)
    {
        var gildingDataSuits = GetSuitData(suitId);

        _sb.Length = 0;
        for (int i = 0; i < gildingDataSuits.Count; i++)
        {
            var suitData = gildingDataSuits[i];

            // Both branches use the same format and differ only in color: 99FFFF for reached tiers
            // or any negative suitCount, 999999 for tiers not yet reached.
            if (suitCount >= suitData.min_suit_num)
            {
                _sb.AppendLine(Lang.Get("<color=#{2}>[同镀层{0}件]{1}</color>", suitData.min_suit_num, suitData.desc, "99FFFF"));
            }
            else
            {
                _sb.AppendLine(Lang.Get("<color=#{2}>[同镀层{0}件]{1}</color>", suitData.min_suit_num, suitData.desc, suitCount < 0 ? "99FFFF" : "999999"));
            }
        }

        return _sb.ToString();
    }



    public string GetSuitUseEquipTypeDesc(int suitId)
    {
        _sb.Length = 0;

        var suitItems = _dicSuitToItems[suitId];

        List<int> equipTypeIds = new List<int>();

        for (int i = 0; i < suitItems.Count; i++)
        {
            // Collects each allowed equip type once, in first-seen order across the suit's
            // platings, and then joins their names with "、".
            var limitTypes = suitItems[i].ListLimitType.ToList();
            for (int j = 0; j < limitTypes.Count; j++)
            {
                var eId = limitTypes[j];
                if (!equipTypeIds.Contains(eId)) equipTypeIds.Add(eId);
            }
        }

        for (int i = 0; i < equipTypeIds.Count; i++)
        {
            _sb.Append(Cfg.Equip.GetEquipBaseName((EquipType)equipTypeIds[i]));

            if (i < equipTypeIds.Count - 1)
                _sb.Append("、");
        }

        return _sb.ToString();
    }

    public bool IsGildingMat(int itemId)
    {
        return _gildingData.ContainsKey(itemId);
    }
}
