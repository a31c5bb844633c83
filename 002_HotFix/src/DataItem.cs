/*
 * Wraps the item configuration table, keyed by item id, and answers lookups about items: names,
 * descriptions, icons, quality colours, types and whether an item can be sold. Init must run
 * first. It stores the table and groups the ids of selected item types into SpecialItemList and a
 * few side lists. It then sorts SpecialItemList's groups and GeneralSpeedUpItemList by ascending
 * use_num, and the category properties read those groups. Most getters go through GetItemData,
 * which throws for an unknown id, while ContainsKey and GetItemType let callers test an id first.
 * Static helpers classify raw ids by fixed ranges or go through the global Cfg.Item instance, and
 * GetGoldConsumeBuyTime prices remaining time against the sorted speed-up lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Reward entry made of an item id and an amount; as a struct, every assignment makes an
/// independent copy.
/// </summary>
public struct RewardItem
{
    public int id;
    public int count;

    /// <summary>
    /// Parses "id|count", so "1001|5" gives id 1001 and count 5. A string without '|' throws
    /// IndexOutOfRangeException on values[1], non-numeric parts throw FormatException, and segments
    /// after the second are ignored.
    /// </summary>
    public RewardItem(string str)
    {
        var values = str.Split('|');
        id = int.Parse(values[0]);
        count = int.Parse(values[1]);
    }

    public RewardItem(int itemId, int itemCount)
    {
        id = itemId;
        count = itemCount;
    }
}

public class DataItem
{
    /// <summary>
    /// The whole table handed to Init; every per-id getter reads it, and it stays null until Init
    /// runs.
    /// </summary>
    private Dictionary<int, cfg_item> Data { get; set; }
    /// <summary>
    /// GeneralSpeedUpItem ids other than 13001, 13002 and 13003, sorted by use_num;
    /// GetGoldConsumeBuyTime prices the default produce types against it.
    /// </summary>
    public List<int> GeneralSpeedUpItemList { get; private set; }
    public List<int> BuffList { get; private set; }

    /// <summary>
    /// The ids CheckPrivilege accepts.
    /// </summary>
    private static int[] PrivilegeItemList = new[] {12001, 12002, 12003};

    // 遗迹: AncientRemain is the pseudo item whose count is an mtid (as BeanID.Remain); the mtids below are chosen
    public const int AncientRemain = 600;
    public const int GpsSignal = 30002;
    public const int RemainSpy = 30003;
    public const int RemainGoal = 30004;
    public const int RemainGenerosity = 30005;
    public const int RemainResentment = 30015;

    /// <summary>
    /// Reads the group Init built. When the table had no item of this type, a new empty list is
    /// returned on each call, so adding to it stores nothing. Before Init, SpecialItemList is null
    /// and access throws. The sibling properties below follow the same pattern.
    /// </summary>
    public List<int> BuildSpeedUpItemList
    {
        get
        {
            var itemType = ItemType.BuildSpeedUpItem;
            if (!SpecialItemList.ContainsKey(itemType))
            {
                return new List<int>();
            }

            return SpecialItemList[itemType];
        }
    }

    public List<int> SoldierSpeedUpItemList
    {
        get
        {
            var itemType = ItemType.SoldierSpeedUpItem;
            if (!SpecialItemList.ContainsKey(itemType))
            {
                return new List<int>();
            }

            return SpecialItemList[itemType];
        }
    }

    public List<int> TechSpeedUpItemList
    {
        get
        {
            var itemType = ItemType.TechSpeedUpItem;
            if (!SpecialItemList.ContainsKey(itemType))
            {
                return new List<int>();
            }

            return SpecialItemList[itemType];
        }
    }

    public List<int> EquipSpeedUpItemList
    {
        get
        {
            var itemType = ItemType.EquipSpeedUpItem;
            if (!SpecialItemList.ContainsKey(itemType))
            {
                return new List<int>();
            }

            return SpecialItemList[itemType];
        }
    }

    public List<int> HeadFrame
    {
        get
        {
            var itemType = ItemType.HeadFrame;
            if (!SpecialItemList.ContainsKey(itemType))
            {
                return new List<int>();
            }

            return SpecialItemList[itemType];
        }
    }

    public List<int> AllGeneralSpeedUpItemList
    {
        get
        {
            var itemType = ItemType.GeneralSpeedUpItem;
            if (!SpecialItemList.ContainsKey(itemType))
            {
                return new List<int>();
            }

            return SpecialItemList[itemType];
        }
    }

    /// <summary>
    /// Fixed id lists filled in Init rather than from item types; they keep insertion order and are
    /// not sorted.
    /// </summary>
    public List<int> GoldGeneralSpeedUpItemList { get; private set; }
    public List<int> GoldTechSpeedUpItemList { get; private set; }
    public List<int> GoldSoldierSpeedUpItemList { get; private set; }
    public List<int> ScoreForgeSpeedUpItemList { get; private set; }

    public List<int> AllResBagList
    {
        get
        {
            var itemType = ItemType.AllResBag;
            if (!SpecialItemList.ContainsKey(itemType))
            {
                return new List<int>();
            }

            return SpecialItemList[itemType];
        }
    }

    public List<int> MetalBagList
    {
        get
        {
            var itemType = ItemType.MetalBag;
            if (!SpecialItemList.ContainsKey(itemType))
            {
                return new List<int>();
            }

            return SpecialItemList[itemType];
        }
    }

    public List<int> CrystalBagList
    {
        get
        {
            var itemType = ItemType.CrystalBag;
            if (!SpecialItemList.ContainsKey(itemType))
            {
                return new List<int>();
            }

            return SpecialItemList[itemType];
        }
    }

    public List<int> EnergyBagList
    {
        get
        {
            var itemType = ItemType.EnergyBag;
            if (!SpecialItemList.ContainsKey(itemType))
            {
                return new List<int>();
            }

            return SpecialItemList[itemType];
        }
    }
    
    public List<int> RemainExpList
    {
        get
        {
            var itemType = ItemType.RemainExpType;
            if (!SpecialItemList.ContainsKey(itemType))
            {
                return new List<int>();
            }

            return SpecialItemList[itemType];
        }
    }

    /// <summary>
    /// Item ids grouped by item type for the types collected in Init; each list ends up ascending
    /// by use_num.
    /// </summary>
    public Dictionary<ItemType, List<int>> SpecialItemList { get; private set; }

    /// <summary>
    /// Must run before any other member; calling it again replaces every list with fresh ones built
    /// from the new table.
    /// </summary>
    public void Init(Dictionary<int, cfg_item> data)
    {
        Data = data;
        GeneralSpeedUpItemList = new List<int>();
        GoldGeneralSpeedUpItemList = new List<int>();
        GoldTechSpeedUpItemList = new List<int>();
        GoldSoldierSpeedUpItemList = new List<int>();
        ScoreForgeSpeedUpItemList = new List<int>();
        SpecialItemList = new Dictionary<ItemType, List<int>>();
        BuffList = new List<int>(7);

        foreach (var pair in data)
        {
            var item = pair.Value;

            // Only the listed types are collected; every other item type falls through without
            // action.
            switch (item.itemIype)
            {
                case ItemType.HeadFrame:
                case ItemType.RemainExpType:
                case ItemType.AllResBag:
                case ItemType.CrystalBag:
                case ItemType.MetalBag:
                case ItemType.EnergyBag:
                case ItemType.GoldBag:
                case ItemType.FuelBag:
                case ItemType.BuildSpeedUpItem:
                case ItemType.SoldierSpeedUpItem:
                case ItemType.TechSpeedUpItem:
                case ItemType.EquipSpeedUpItem:
                    if (!SpecialItemList.ContainsKey(item.itemIype))
                    {
                        SpecialItemList.Add(item.itemIype, new List<int>());
                    }

                    SpecialItemList[item.itemIype].Add(item.itemid);
                    break;
                case ItemType.GeneralSpeedUpItem:
                    if (!SpecialItemList.ContainsKey(item.itemIype))
                    {
                        SpecialItemList.Add(item.itemIype, new List<int>());
                    }

                    SpecialItemList[item.itemIype].Add(item.itemid);
                    // The three excluded ids stay in the GeneralSpeedUpItem group of
                    // SpecialItemList but are left out of GeneralSpeedUpItemList.
                    if (item.itemid != 13001 && item.itemid != 13002 && item.itemid != 13003)
                    {
                        GeneralSpeedUpItemList.Add(item.itemid);
                    }

                    break;
                case ItemType.BuffUseItem:
                    BuffList.Add(item.itemid);
                    break;
            }
        }


        // These ids are added whether or not they exist in the table; nothing here looks them up,
        // so a missing id does not throw at this point.
        GoldGeneralSpeedUpItemList.Add(13100);
        GoldGeneralSpeedUpItemList.Add(13112);
        GoldGeneralSpeedUpItemList.Add(13120);
        GoldGeneralSpeedUpItemList.Add(13124);
        GoldTechSpeedUpItemList.Add(13130);
        GoldTechSpeedUpItemList.Add(13142);
        GoldTechSpeedUpItemList.Add(13150);
        GoldTechSpeedUpItemList.Add(13154);
        GoldSoldierSpeedUpItemList.Add(13160);
        GoldSoldierSpeedUpItemList.Add(13168);
        GoldSoldierSpeedUpItemList.Add(13172);
        ScoreForgeSpeedUpItemList.Add(13180);
        ScoreForgeSpeedUpItemList.Add(13182);
        ScoreForgeSpeedUpItemList.Add(13186);

        // Keys and values are copied into lists first, so the loop writes into the dictionary
        // without enumerating it at the same time; both copies come from the same dictionary
        // state, so index i pairs a key with its own list.
        var keys = SpecialItemList.Keys.ToList();
        var values = SpecialItemList.Values.ToList();
        for (int i = 0, imax = values.Count; i < imax; i++)
        {
            // OrderBy is stable, so items with equal use_num keep their table order; every id must
            // exist in Data or GetItemValue throws. The ascending order is what the interpolation
            // in GetGoldConsumeBuyTime depends on.
            SpecialItemList[keys[i]] = values[i].OrderBy(GetItemValue).ToList();
        }

        GeneralSpeedUpItemList = GeneralSpeedUpItemList.OrderBy(GetItemValue).ToList();

        // Edits name and desc directly on the cfg_item object held in Data, so every later
        // GetItemName and GetItemDesc call for id 200001 returns the new text; GetItemData throws
        // if that id is absent.
        if (GlobalUtils.IsNorvefen())
        {
            var Insignia = GetItemData(200001);
            Insignia.name = "吴舰长勋章";
            Insignia.desc = "该勋章用于解锁吴舰长，以及提升其品质。可通过激活指定舰长技能之后同步训练获得。";
        }
    }

    /// <summary>
    /// Lets callers test an id before calling the getters that throw on unknown ids.
    /// </summary>
    public bool ContainsKey(int itemId)
    {
        return Data.ContainsKey(itemId);
    }

    /// <summary>
    /// Throws KeyNotFoundException both for a missing id and for an id mapped to null, so callers
    /// never receive null.
    /// </summary>
    public cfg_item GetItemData(int itemId)
    {
        cfg_item data;
        Data.TryGetValue(itemId, out data);
        if (data == null)
        {
            throw new KeyNotFoundException("Can't find the cfg_item info, itemId = " + itemId);
        }

        return data;
    }


    public bool CanUse(int itemId)
    {
        var item = GetItemData(itemId);
        // Any non-zero usage value counts as usable.
        return item.usage != 0;
    }

    public string GetItemUseDesc(int id)
    {
        var item = GetItemData(id);
        return item.use_desc;
    }

    public int GetItemUseBaseNum(int id)
    {
        var item = GetItemData(id);
        return item.use_num;
    }

    /// <summary>
    /// Linear search of the three ids in PrivilegeItemList.
    /// </summary>
    public bool CheckPrivilege(int id)
    {
        for (var i = 0; i < PrivilegeItemList.Length; i++)
        {
            var _id = PrivilegeItemList[i];
            if (id == _id)
            {
                return true;
            }
        }

        return false;
    }

    public string GetItemDesc(int id)
    {
        var item = GetItemData(id);
        return item.desc;
    }

    public string GetItemName(int id)
    {
        var item = GetItemData(id);
        return item.name;
    }

    /// <summary>
    /// Returns how many more of a daily-limited item can be used, capped by useNumMax. For 18001
    /// the limit is 20, so with 15 already used and useNumMax 8 the result is min(5, 8) = 5. Every
    /// other id returns 0, and once the used count passes the limit the result is negative.
    /// </summary>
    public int SetUseItemMaxNum(int itemid, int useNumMax)
    {
        var minNum = 0;
        switch (itemid)
        {
            case 18001: //  补充行动
                minNum = Mathf.Min(20 - Uinfo.Instance.DailyAction.Info.useitem_18001, useNumMax);
                break;
            case 22106:
                minNum = Mathf.Min(10 - Uinfo.Instance.DailyAction.Info.useitem_22106, useNumMax);
                break;
        }

        return minNum;
    }

    /// <summary>
    /// Gold bags and every speed-up type give true. Other and Drawing items give true only when
    /// their id falls in the ranges checked by GetChest and GetMaterialAndDraw. HeadFrame, Unknown
    /// and any unlisted type give false.
    /// </summary>
    public bool SelectItemType(int itemid, bool findSpecialItemType = false)
    {
        bool canSell = false;
        var itemtype = GetItemType(itemid, findSpecialItemType);
        switch (itemtype)
        {
            case ItemType.HeadFrame:
                break;
            case ItemType.GoldBag:
            case ItemType.GeneralSpeedUpItem:
            case ItemType.BuildSpeedUpItem:
            case ItemType.SoldierSpeedUpItem:
            case ItemType.TechSpeedUpItem:
            case ItemType.EquipSpeedUpItem:
                canSell = true;
                break;
            case ItemType.Other:
                canSell = GetChest(itemid);
                break;
            case ItemType.Drawing:
                canSell = GetMaterialAndDraw(itemid);
                break;
        }

        return canSell;
    }

    /// <summary>
    /// Bounds of every range are inclusive.
    /// </summary>
    private bool GetChest(int itemid)
    {
        if ((itemid >= 49501 && itemid <= 49518) || // 宝箱
            (itemid >= 16001 && itemid <= 16003) || // 共鸣室宝箱
            itemid == 18022 || // 主城0空闲时间时间宝箱
            itemid == 10100 || // 跳点预告宝箱
            itemid == 18001 // 补充行动力
        )
        {
            return true;
        }

        return false;
    }

    private bool GetMaterialAndDraw(int itemid)
    {
        if ((itemid >= 17001 && itemid <= 17010) || // 基础材料
            (itemid >= 18010 && itemid <= 18014) || // 先锋材料
            (itemid >= 18020 && itemid <= 18021) || // 皇室材料
            (itemid >= 22100 && itemid <= 22106) //宝箱钥匙
        )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// With findSpecialItemType, the fixed ids below are mapped before the table is consulted, so
    /// they resolve even when absent from it. Otherwise an id missing from the table yields Unknown
    /// instead of an exception.
    /// </summary>
    public ItemType GetItemType(int itemid, bool findSpecialItemType = false)
    {
        if (findSpecialItemType)
        {
            switch (itemid)
            {
                case 40: //  军火
                    return ItemType.FuelBag;
                case 10:
                    return ItemType.GoldBag;
                case 1:
                    return ItemType.MetalBag;
                case 2:
                    return ItemType.CrystalBag;
                case 3:
                    return ItemType.EnergyBag;
                case 18001: //    补充行动
                case 22106: //    部分行动
                    return ItemType.ActionPoint;
            }
        }

        if (!ContainsKey(itemid))
        {
            return ItemType.Unknown;
        }

        var item = GetItemData(itemid);

        return item.itemIype;
    }

    public int GetItemSeq(int itemid)
    {
        var item = GetItemData(itemid);
        return item.show_seq;
    }

    public int GetItemQua(int itemid)
    {
        var item = GetItemData(itemid);
        return item.qua;
    }

    public Color GetItemQuaColorById(int itemId)
    {
        return _ColorConfig.GetQuaColor(GetItemQua(itemId));
    }

    public Color GetItemQuaColorHsvById(int itemId) {
        return _ColorConfig.GetQuaColorHSV(GetItemQua(itemId));
    }

    public string GetItemQuaColorFFById(int itemId) {
        return GetItemQuaColor_FF(GetItemQua(itemId));
    }

    /// <summary>
    /// Eight-digit hex colour strings for qua 1 to 6; any other value gets a six-digit string.
    /// </summary>
    public string GetItemQuaColor_FF(int qua)
    {
        switch (qua)
        {
            case 1:
                return "CCCCCCFF";
            case 2:
                return "00CCFFFF";
            case 3:
                return "00FF33FF";
            case 4:
                return "FFCC00FF";
            case 5:
                return "FF3333FF";
            case 6:
                return "CC33FFFF";
            default:
                return "ffffff";
        }
    }

    /// <summary>
    /// Fallback icon used by every icon getter here and by DataItemPath.GetIcon.
    /// </summary>
    public Sprite GetDefaultSprite()
    {
        return JDResources.Load<Sprite>("Item/default");
    }

    /// <summary>
    /// Unknown ids throw from GetItemData before any loading; a known id whose sprite fails to load
    /// gets the default sprite instead of null.
    /// </summary>
    public Sprite GetItemIcon(int itemId)
    {
        var item = GetItemData(itemId);

        var icon = JDResources.Load<Sprite>("Item/" + item.icon1);

        if (icon == null)
        {
            icon = GetDefaultSprite();
        }

        return icon;
    }

    public Sprite GetItemIcon2(int itemId)
    {
        var item = GetItemData(itemId);

        var icon = JDResources.Load<Sprite>("Item/" + item.icon2);

        if (icon == null)
        {
            icon = GetDefaultSprite();
        }

        return icon;
    }

    /// <summary>
    /// Builds the same path GetItemIcon2 loads, without loading it.
    /// </summary>
    public string GetItemIcon2Str(int itemId)
    {
        var item = GetItemData(itemId);
        return "Item/" + item.icon2;
    }

    /// <summary>
    /// Unlike the other icon getters, this one loads from the Icon folder.
    /// </summary>
    public Sprite GetItemIcon3(int itemId)
    {
        var item = GetItemData(itemId);

        var icon = JDResources.Load<Sprite>("Icon/" + item.icon3);

        if (icon == null)
        {
            icon = GetDefaultSprite();
        }

        return icon;
    }

    public Sprite GetRewardPartsIcon(int itemId)
    {
        Sprite icon;
        //  零件icon，1-》28
        var iconIndex = int.Parse(GetItemData(itemId).icon1) + 27;
        icon = JDResources.Load<Sprite>("Item/" + iconIndex);
        if (icon == null)
        {
            icon = GetDefaultSprite();
        }

        return icon;
    }

    /// <summary>
    /// True for 1001–1999 and 2001–2999; 1000, 2000 and 3000 themselves return false.
    /// </summary>
    public bool HasQua(int itemId)
    {
        return (itemId > 1000 && itemId < 2000) || (itemId > 2000 && itemId < 3000);
    }

    public static bool IsRes(int itemId)
    {
        return itemId == 3
               || itemId == 2
               || itemId == 1
               || itemId == 4;
    }

    /// <summary>
    /// Static, so it goes through the global Cfg.Item instance instead of this one. It checks the
    /// numeric type field, not itemIype, and returns false for ids missing from the table.
    /// </summary>
    public static bool IsRemainExpItem(int itemId)
    {
        if (!Cfg.Item.ContainsKey(itemId))
        {
            return false;
        }

        var data = Cfg.Item.GetItemData(itemId);
        return data.type == 101;
    }

    /// <summary>
    /// Short-circuits on ContainsKey, so unknown ids give false instead of throwing.
    /// </summary>
    public bool IsCaptMat(int itemId)
    {
        return ContainsKey(itemId) && GetItemData(itemId).type == 100;
    }

    public bool IsShipEquipEnhanceMat(int itemId)
    {
        return itemId >= 71000 && itemId <= 71031;
    }

    public bool IsUniverseCube(int itemId)
    {
        return itemId >= 301301 && itemId <= 301305;
    }

    /// <summary>
    /// Every id other than 1, 2 and 4 maps to Energy, including 3 and ids that are not resources at
    /// all.
    /// </summary>
    public static ResType GetResType(int itemId)
    {
        if (itemId == 1)
        {
            return ResType.Metal;
        }
        else if (itemId == 2)
        {
            return ResType.Crystal;
        }
        else if (itemId == 4)
        {
            return ResType.HeavyHydrogen;
        }
        else
        {
            return ResType.Energy;
        }
    }

    /// <summary>
    /// Sums the output of one resource type from the player's buildings, adds tech and talent
    /// bonuses, then enforces a floor. Example: matching fields producing 10000 with a tech buff of
    /// 0.2 add 2000, then a talent value of 500 adds floor(10000 × 0.05) = 500, giving 12500.
    /// </summary>
    public static float GetResTotal(ResType type)
    {
        var buildingList = Uinfo.Instance.Building.Infos;
        var dataResBuilding = Cfg.ResBuilding;

        var output = 0;
        var outputBase = 0;
        for (var i = 0; i < buildingList.Count; i++)
        {
            var item = buildingList[i];

            // Inactive buildings and buildings not at a resource field position add nothing.
            if (!item.IsActive)
            {
                continue;
            }

            if (!Cfg.Building.IsResField(item.building_pos))
            {
                continue;
            }

            // Output is looked up for every qualifying building, but only buildings whose
            // building_type equals the requested type are summed.
            var itemOutput = dataResBuilding.GetResOutput((ResType) item.building_type, item.building_level);
            if (item.building_type == (int) type)
            {
                output += itemOutput;
            }
        }

        // Kept so the talent bonus below is based on output before the tech bonus.
        outputBase = output;

        // Walks resource types 1 to 3 and applies only the one equal to type, so a type outside
        // 1–3 gets no tech bonus; each bonus is floored to a whole number.
        for (int j = 0; j < 3; j++)
        {
            var resType = (ResType) (j + 1);
            var techBuff = MainContext.GetModule<BuffInfo>().GetResProduceBuffByTech(resType);
            if (resType == type && techBuff > 0)
            {
                var techOutput = Mathf.FloorToInt(output * techBuff);
                output += techOutput;
            }
        }
        
        float addTalentBuff;
        // The talent value is divided by 10000, so 500 means five percent.
        addTalentBuff = Singleton<TalentInfo>.Instance.GetTalentBuff(BuffBotType.ResRobot) / 10000.0f;
        output += Mathf.FloorToInt(outputBase * addTalentBuff);
        // HeavyHydrogen never reports less than 50, and every other type never less than 5000.
        if (type == ResType.HeavyHydrogen)
        {
            if (output < 50)
            {
                return 50;
            }
        }
        else
        {
            if (output < 5000)
            {
                return 5000;
            }
        }

        return output;
    }

    /// <summary>
    /// Ranges are exclusive, so 1000, 2000, 3000 and 100000 all fall through to None.
    /// </summary>
    public QuickGuideType GetQuickGuideType(int itemId)
    {
        if (itemId > 1000 && itemId < 2000)
        {
            return QuickGuideType.Material;
        }

        if (itemId > 2000 && itemId < 3000)
        {
            return QuickGuideType.Drawing;
        }

        if (itemId > 100000)
        {
            return QuickGuideType.Blueprint;
        }

        return QuickGuideType.None;
    }

    public QuickGetPropType GetQuickGetPropType(int itemId)
    {
        if (itemId == 18)
        {
            return QuickGetPropType.Exploit;
        }

        // && binds tighter than ||, so this matches the 1001–1999 range or the StarSeaParticle id;
        // id 18 is handled first and never reaches here.
        if (itemId > 1000 && itemId < 2000 || itemId == ItemId.StarSeaParticle)
        {
            return QuickGetPropType.Material;
        }

        if (itemId > 2000 && itemId < 3000)
        {
            return QuickGetPropType.Drawing;
        }

        if (itemId > 100000)
        {
            return QuickGetPropType.ShipPart;
        }

        return QuickGetPropType.None;
    }

    /// <summary>
    /// Scans the whole table for ids 2001–2999 with the given qua; a null entry anywhere throws,
    /// even outside that range.
    /// </summary>
    public List<int> GetDrawingByQua(int qua)
    {
        var drawingIds = new List<int>();

        foreach (var pair in Data)
        {
            if (pair.Value == null)
            {
                throw new KeyNotFoundException("Can't find the cfg_item info, itemId = " + pair.Key);
            }

            if (pair.Key > 2000 && pair.Key < 3000 && pair.Value.qua == qua)
            {
                drawingIds.Add(pair.Key);
            }
        }

        return drawingIds;
    }

    public static bool IsGold(int id)
    {
        return id == 10;
    }

    public static bool IsBasedOnBag(int id)
    {
        // && binds tighter than ||, so the last clause is the range 1001 to 10000000 on its own.
        return id == 302 || id == 34 || id == ItemId.TacticPoint || id == 65 ||
               id > 1000 && id <= 10000000;
    }

    public static bool IsFunc(int id)
    {
        return Cfg.Item.ContainsKey(id) && Cfg.Item.GetItemData(id).itemIype == ItemType.FuncItem;
    }

    public static bool IsBuff(int id)
    {
        return id >= 13004 && id <= 13006 || id == 61;
    }
    
    public static bool IsCaribbeanMat(int id) {
        return id >= 300301 && id <= 300346;
    }
    
    /// <summary>
    /// 100 gold per full day, with integer division truncating: 43200 seconds gives 50, 86399 gives
    /// 99, and anything under 864 seconds gives 0.
    /// </summary>
    public static int GetGoldReliveCaptBuyTime(int leftTime)
    {
        return (100 * leftTime / 86400);
    }

    /// <summary>
    /// Converts remaining seconds into a gold price. With needCeilToMinute, the time is first
    /// rounded up to whole minutes, so 61 becomes 120.
    /// </summary>
    public static int GetGoldConsumeBuyTime(int leftTime, ProduceType type, bool needCeilToMinute = false)
    {
        if (needCeilToMinute)
        {
            leftTime = Mathf.CeilToInt(leftTime / 60f) * 60;
        }

        // ShopRefresh and Mat set a per-minute ratio and use the formula at the end; Mat with 90
        // seconds gives ceil(ceil(1.5) × 2) = 4.
        float ratio;
        switch (type)
        {
            case ProduceType.ShopRefresh:
                ratio = 0.1666f;
                break;
            case ProduceType.Mat:
                ratio = 2f;
                break;
            case ProduceType.Soldier:
            case ProduceType.Tech:
            case ProduceType.CaptEquip:
            case ProduceType.ShipReform:
            case ProduceType.Building:
            case ProduceType.TacticByBuild:
            case ProduceType.TacticByTech:
            case ProduceType.TacticStudy:
            case ProduceType.RepairSoldier:
                // Speed-up types cost nothing once no time is left.
                if (leftTime <= 0)
                {
                    return 0;
                }

                // CaptEquip and ShipReform share the equip list, and every remaining speed-up type
                // uses GeneralSpeedUpItemList.
                List<int> speedUpItemsId;
                switch (type)
                {
                    case ProduceType.Soldier:
                        speedUpItemsId = Cfg.Item.SoldierSpeedUpItemList;
                        break;
                    case ProduceType.Tech:
                        speedUpItemsId = Cfg.Item.TechSpeedUpItemList;
                        break;
                    case ProduceType.CaptEquip:
                    case ProduceType.ShipReform:
                        speedUpItemsId = Cfg.Item.EquipSpeedUpItemList;
                        break;
                    default:
                        speedUpItemsId = Cfg.Item.GeneralSpeedUpItemList;
                        break;
                }

                // Relies on the list being ascending by use_num, as Init leaves it. Below the
                // first item's value, the price is that item's price; otherwise it is interpolated
                // between the previous item and the first item worth more than leftTime. Example:
                // items worth 300 s at 10 gold and 3600 s at 50 gold, with leftTime 1950, give
                // newLeftTime 1650, fraction 1650/3300 = 0.5 and price 10 + ceil(40 × 0.5) = 30.
                int valueMax = 0;
                int goldMin = 0;
                for (int i = 0, imax = speedUpItemsId.Count; i < imax; i++)
                {
                    var itemId = speedUpItemsId[i];
                    var itemValue = Cfg.Item.GetItemUseBaseNum(itemId);
                    // Strict comparison, so a leftTime equal to an item's value moves on to the
                    // next item.
                    if (itemValue > leftTime)
                    {
                        if (valueMax == 0)
                        {
                            return Cfg.ShopItem.GetItemGoldPrice(itemId);
                        }

                        var newLeftTime = leftTime - valueMax;
                        var goldMinPrice = Cfg.ShopItem.GetItemGoldPrice(goldMin);
                        var goldMaxPrice = Cfg.ShopItem.GetItemGoldPrice(itemId);
                        return goldMinPrice + Mathf.CeilToInt((goldMaxPrice - goldMinPrice) * (newLeftTime / (float) (itemValue - valueMax)));
                    }

                    valueMax = itemValue;
                    goldMin = itemId;
                }

                // When leftTime is at least every item's value, the largest item's price is scaled
                // by leftTime over its value and rounded up; an empty list throws here.
                var goldMaxItemId = speedUpItemsId[speedUpItemsId.Count - 1];
                var goldMaxItemValue = Cfg.Item.GetItemUseBaseNum(goldMaxItemId);
                return Mathf.CeilToInt(leftTime / (float) goldMaxItemValue * Cfg.ShopItem.GetItemGoldPrice(goldMaxItemId));
            default:
                throw new Exception("The produceType can't speed up: " + type);
        }

        // Only ShopRefresh and Mat reach this line; the speed-up cases return above and other
        // types throw.
        return (int) Math.Ceiling(Math.Ceiling(leftTime / 60f) * ratio);
    }

    public static RewardItem ConvertToRewardItem(P_Item item)
    {
        return new RewardItem(item.id, item.count);
    }

    /// <summary>
    /// Sort key for the lists built in Init; gives the same value as GetItemUseBaseNum.
    /// </summary>
    public int GetItemValue(int itemid)
    {
        var item = GetItemData(itemid);
        return item.use_num;
    }

    /// <summary>
    /// Compares the numeric value of itemIype against an inclusive range; IsResBox does the same
    /// with 200–203.
    /// </summary>
    public bool IsSpeedUpItem(cfg_item data)
    {
        var itemtype = (int) data.itemIype;
        if (itemtype >= 300 && itemtype <= 303)
        {
            return true;
        }

        return false;
    }

    public bool IsResBox(cfg_item data)
    {
        var itemtype = (int) data.itemIype;
        if (itemtype >= 200 && itemtype <= 203)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses the global Cfg.Item rather than this instance, and throws for unknown ids.
    /// </summary>
    public bool IsLegendGift(int itemId)
    {
        var item = Cfg.Item.GetItemData(itemId);
        if (item.itemIype == ItemType.LegendGift)
        {
            return true;
        }

        return false;
    }

    public bool IsShopGift(int itemId)
    {
        var item = Cfg.Item.GetItemData(itemId);
        if (item.itemIype == ItemType.ShopGift)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Maps a bag item to the resource id it yields, the reverse of the fixed ids GetItemType maps
    /// to bag types; any other type throws AccessViolationException.
    /// </summary>
    public int GetItemIdInResBag(int itemId)
    {
        var itemType = GetItemData(itemId).itemIype;
        switch (itemType)
        {
            case ItemType.MetalBag:
                return 1;
            case ItemType.CrystalBag:
                return 2;
            case ItemType.EnergyBag:
                return 3;
            case ItemType.GoldBag:
                return 10;
            case ItemType.FuelBag:
                return 40;
            default:
                throw new AccessViolationException("can't find ");
        }
    }

    /// <summary>
    /// 811 to 819, except 815.
    /// </summary>
    public bool IsFissionItemForShow(int itemid)
    {
        return itemid == 811
               || itemid == 812
               || itemid == 813
               || itemid == 814
               || itemid == 816
               || itemid == 817
               || itemid == 818
               || itemid == 819;
    }
    
    //  是否绘图门票或点券宝箱
    public static bool IsDrawPrint(int itemid) {
        return itemid == 30006 /*绘图门票*/|| itemid == 30007 /*点券箱子*/;
    }
}
