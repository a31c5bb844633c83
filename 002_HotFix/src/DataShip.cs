/*
 * Serves ship configuration to the rest of the game: it keeps the battle-ship, quality, trait,
 * fight and level tables passed to Init, answers lookups by ship id, and builds resource paths to
 * load icons and prefabs. Init must run once before any lookup, because it fills the player-ship
 * table, the per-type level tables, the slot-unlock lists and the captain links that the other
 * methods read. GetShipDataType splits the id space into ranges, and GetShipBaseData uses that
 * split to choose a source, so name, type, quality, weapon and prefab lookups work for player
 * ships and monsters alike. Equipment-slot lists are built lazily per ship and cached in
 * ShipEquipSlot.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class DataShip
{
    /// <summary>
    /// Three fixed item ids, exposed read-only; the array itself is still mutable through the
    /// reference.
    /// </summary>
    public readonly int[] ShipExpBookId = new int[3] {
       14007 , 14008 , 14009
    };
    /// <summary>
    /// Maps an item id to the player ship that lists it as itemid. Init replaces this instance, so
    /// the capacity given here only matters before Init runs.
    /// </summary>
    public Dictionary<int, int> ItemRefShip = new Dictionary<int, int>(20);
    
    /// <summary>
    /// Set by Init from the last row of the level table, so that table must be ordered with the
    /// highest level last.
    /// </summary>
    public int MAX_LEVEL
    {
        get;
        private set;
    }

    public int MAX_STAR_LV => 4;

    /// <summary>
    /// Stays null until the first successful GetPlayerShipData call fills it, so read it only after
    /// some player-ship lookup.
    /// </summary>
    public Dictionary<ShipAttributeType, string> ShipAttributeName { get; private set; }

    public Dictionary<int, cfg_battle_ship> PlayerData { get; private set; }
    public Dictionary<int, cfg_ship_qua> ShipQuaData { get; private set; }
    public Dictionary<int, cfg_ship_trait> ShipTraitData { get; private set; }
    public Dictionary<int, cfg_fight> ShipFight { get; private set; }
    /// <summary>
    /// Ship id to the unlock level of each equipment slot, parsed in Init from the comma-separated
    /// equip_slot_lv; index j is the unlock level of slot j+1.
    /// </summary>
    public Dictionary<int, List<int>> SlotUnlockData { get; private set; }


    /// <summary>
    /// Throws KeyNotFoundException for an id missing from PlayerData, so callers never get null. As
    /// a side effect, the first successful call fills ShipAttributeName, and the map is rebuilt
    /// only while it is null or empty.
    /// </summary>
    public cfg_battle_ship GetPlayerShipData(int shipId)
    {
        cfg_battle_ship result;
        this.PlayerData.TryGetValue(shipId, out result);
        if (result == null)
        {
            throw new KeyNotFoundException("Can't find ship data, shipId =  " + shipId);
        }

        if (this.ShipAttributeName == null || this.ShipAttributeName.Count == 0)
        {
            this.ShipAttributeName = new Dictionary<ShipAttributeType, string>(5)
            {
                {
                    ShipAttributeType.AirCraft,
                    Lang.Get("制空秒伤")
                },
                {
                    ShipAttributeType.Laser,
                    Lang.Get("激光秒伤")
                },
                {
                    ShipAttributeType.AntiAir,
                    Lang.Get("制空防御")
                },
                {
                    ShipAttributeType.Shield,
                    Lang.Get("激光防御")
                },
                {
                    ShipAttributeType.Hp,
                    Lang.Get("士兵载量")
                }
            };
        }
        return result;
    }

    /// <summary>
    /// An empty or null desc throws instead of returning an empty string.
    /// </summary>
    public string GetShipDesc(int shipId)
    {
        var str = GetPlayerShipData(shipId).desc;
        if (string.IsNullOrEmpty(str))
        {
            throw new Exception("Undefined ship desc, shipId: " + shipId);
        }

        return str;
    }

    /// <summary>
    /// Goes through GetShipBaseData, so monster ids work too. An unknown world-monster id gets the
    /// default record with an empty name, so this throws for it even though GetShipType returns 2
    /// for the same id.
    /// </summary>
    public string GetShipName(int shipId)
    {
        var str = GetShipBaseData(shipId).name;
        if (string.IsNullOrEmpty(str))
        {
            throw new Exception("Undefined ship name, shipId: " + shipId);
        }

        return str;
    }

    /// <summary>
    /// A score of zero or below counts as undefined and throws.
    /// </summary>
    public int GetShipScore(int shipId)
    {
        var score = GetPlayerShipData(shipId).score;
        if (score <= 0)
        {
            throw new Exception("Undefined ship score, shipId: " + shipId);
        }

        return score;
    }

    /// <summary>
    /// A first-attack time of zero or below counts as undefined and throws.
    /// </summary>
    public float GetShipFirstAtk(int shipId)
    {
        var firstAtk = GetPlayerShipData(shipId).first_atk_ts;
        if (firstAtk <= 0f)
        {
            throw new Exception("Undefined ship firstAkt, shipId: " + shipId);
        }

        return firstAtk;
    }

    /// <summary>
    /// Turns the comma-separated way codes into localized texts joined by commas, in the same
    /// order. For "20,70" the result is the text for 20, a comma, then the text for 70. A code that
    /// GetWaysStr does not know adds an empty entry, so "20,99" ends with a bare comma. Every
    /// segment goes through int.Parse, so a non-numeric or empty segment throws FormatException.
    /// </summary>
    public string GetShipWay(int shipId)
    {
        var ways = GetPlayerShipData(shipId).get_ways.Split(',');
        if (ways.Length == 0)
        {
            return string.Empty;
        }

        var text = GetWaysStr(int.Parse(ways[0]));
        for (var i = 1; i < ways.Length; i++)
        {
            text += ",";
            text += GetWaysStr(int.Parse(ways[i]));
        }

        return text;
    }

    /// <summary>
    /// Returns as soon as a way code matches, scanning in the listed order. For "10,50,20" the 50
    /// comes before the 20, so the result is 3007. With no matching code the result is 7.
    /// </summary>
    public int GetShipWayBase(int shipId)
    {
        var ways = GetPlayerShipData(shipId).get_ways.Split(',');
        foreach (var t in ways)
        {
            var way = int.Parse(t);
            if (way == 20 || way == 21)
            {
                return 7;
            }

            if (way == 50 || way == 51)
            {
                return 3007;
            }
        }
        return 7;
    }

    /// <summary>
    /// Must be called once per instance. The per-type level tables are added with Dictionary.Add,
    /// so a second call throws on the existing keys 1..5.
    /// </summary>
    public void Init(Dictionary<int, cfg_battle_ship> ships, List<cfg_lv_ship> lvData,
        Dictionary<int, cfg_ship_qua> shipQuaData, Dictionary<int, cfg_ship_trait> shipTraitData,
        Dictionary<int, cfg_fight> shipFight, List<cfg_captain_ship> captainShip)
    {
        PlayerData = ships;
        ShipQuaData = shipQuaData;
        ShipTraitData = shipTraitData;
        ShipFight = shipFight;
        var itemRefShip = new Dictionary<int, int>();
        var slotUnlockData = new Dictionary<int, List<int>>();
        // Add throws on duplicates, so two ships sharing a non-zero itemid make Init fail. Every
        // ship needs a parseable equip_slot_lv.
        foreach (var keyValuePair in PlayerData)
        {
            slotUnlockData.Add(keyValuePair.Key,
                (from c in keyValuePair.Value.equip_slot_lv.Split(',') select int.Parse(c)).ToList<int>());
            if (keyValuePair.Value.itemid > 0)
            {
                itemRefShip.Add(keyValuePair.Value.itemid, keyValuePair.Key);
            }
        }

        ItemRefShip = itemRefShip;
        SlotUnlockData = slotUnlockData;
        // Last() throws on an empty level list, and MAX_LEVEL is also used as the starting
        // capacity of each per-type table below.
        MAX_LEVEL = lvData.Last().lv;
        // Creates tables only for ship types 1 to 5. A level row with any other type makes the
        // indexer below throw KeyNotFoundException, and a repeated (type, lv) pair makes Add
        // throw.
        for (var j = 0; j < 5; j++)
        {
            _lvDataByShipType.Add(j + 1, new Dictionary<int, long>(MAX_LEVEL));
        }

        for (var k = 0; k < lvData.Count; k++)
        {
            var cfg_lv_ship = lvData[k];
            _lvDataByShipType[cfg_lv_ship.type].Add(cfg_lv_ship.lv, cfg_lv_ship.exp);
        }

        // Only the first row for a given ship id, and the first for a given captain id, is kept.
        // Later rows that repeat either id are ignored for that direction.
        for (var l = 0; l < captainShip.Count; l++)
        {
            var cfg_captain_ship = captainShip[l];
            if (!_shipIdToUniqueCaptain.ContainsKey(cfg_captain_ship.ship_id))
            {
                _shipIdToUniqueCaptain.Add(cfg_captain_ship.ship_id, cfg_captain_ship);
            }

            if (!_captainIdToUniqueShip.ContainsKey(cfg_captain_ship.captain_id))
            {
                _captainIdToUniqueShip.Add(cfg_captain_ship.captain_id, cfg_captain_ship);
            }
        }
    }

    /// <summary>
    /// Maps a way code to localized text. Any code not listed here gives an empty string rather
    /// than an error.
    /// </summary>
    private string GetWaysStr(int mark)
    {
        var result = string.Empty;
        switch (mark)
        {
            case 0:
                result = Lang.Get("敬请期待");
                break;
            case 10:
                result = Lang.Get("新手");
                break;
            case 20:
                result = Lang.Get("基地造舰");
                break;
            case 21:
                result = Lang.Get("基地定制造舰");
                break;
            case 30:
                result = Lang.Get("行星氪晶造舰");
                break;
            case 31:
                result = Lang.Get("行星定制造舰");
                break;
            case 40:
                result = Lang.Get("月球氪晶造舰");
                break;
            case 41:
                result = Lang.Get("月球定制造舰");
                break;
            case 42:
                result = Lang.Get("月球蓝图造舰");
                break;
            case 50:
                result = Lang.Get("死星氪晶造舰");
                break;
            case 51:
                result = Lang.Get("死星定制造舰");
                break;
            case 52:
                result = Lang.Get("死星蓝图造舰");
                break;
            case 60:
                result = Lang.Get("叛军");
                break;
            case 70:
                result = Lang.Get("活动获得");
                break;
            case 80:
                result = Lang.Get("VIP礼包");
                break;
            case 90:
                result = Lang.Get("战舰夺宝");
                break;
        }

        return result;
    }

    
    /// <summary>
    /// Qualities 8 and 9 and every unlisted value all resolve to the same text.
    /// </summary>
    public string GetShipQuaColor(int shipQua)
    {
        string result;
        switch (shipQua)
        {
            case 1:
                result = Lang.Get("白舰激活");
                break;
            case 2:
                result = Lang.Get("蓝舰激活");
                break;
            case 3:
                result = Lang.Get("绿舰激活");
                break;
            case 4:
                result = Lang.Get("金舰激活");
                break;
            case 5:
                result = Lang.Get("红舰激活");
                break;
            case 6:
                result = Lang.Get("紫舰激活");
                break;
            case 7:
                result = Lang.Get("青舰激活");
                break;
            case 8:
                result = Lang.Get("橙舰激活");
                break;
            case 9:
                result = Lang.Get("橙舰激活");
                break;
            default:
                result = Lang.Get("橙舰激活");
                break;
        }

        return result;
    }

    /// <summary>
    /// Quality 9 and every unlisted value share one text; values 1 to 8 each have their own.
    /// </summary>
    public string GetShipQuaNameColor(int shipQua)
    {
        string result;
        switch (shipQua)
        {
            case 1:
                result = Lang.Get("白色");
                break;
            case 2:
                result = Lang.Get("蓝色");
                break;
            case 3:
                result = Lang.Get("绿色");
                break;
            case 4:
                result = Lang.Get("金色");
                break;
            case 5:
                result = Lang.Get("红色");
                break;
            case 6:
                result = Lang.Get("紫色");
                break;
            case 7:
                result = Lang.Get("青蓝色");
                break;
            case 8:
                result = Lang.Get("金橙色");
                break;
            case 9:
                result = Lang.Get("深蓝色");
                break;
            default:
                result = Lang.Get("深蓝色");
                break;
        }

        return result;
    }

    /// <summary>
    /// Goes through GetShipBaseData, so monster ids also work. An unknown world-monster id falls
    /// back to quality 1.
    /// </summary>
    public int GetShipQua(int shipId)
    {
        return GetShipBaseData(shipId).qua;
    }

    /// <summary>
    /// Performs the same lookup as GetPlayerShipData, but does not fill ShipAttributeName.
    /// </summary>
    public float GetShipAtkInterval(int shipId)
    {
        cfg_battle_ship result;
        PlayerData.TryGetValue(shipId, out result);
        if (result == null)
        {
            throw new KeyNotFoundException("Can't find ship data, shipId =  " + shipId);
        }

        return result.atk_interval;
    }

    /// <summary>
    /// Indexing by shipType throws KeyNotFoundException for types outside 1..5. A missing level
    /// reads as 0 and throws only when lv is neither 1 nor MAX_LEVEL or above. For example, with
    /// MAX_LEVEL 80 a missing lv 1 or lv 80 returns 0, while a missing lv 40 throws.
    /// </summary>
    public long GetShipLvUpExp(int shipType, int lv)
    {
        _lvDataByShipType[shipType].TryGetValue(lv, out var result);
        if (result == 0L && lv != 1 && lv < MAX_LEVEL)
        {
            throw new Exception(string.Format("Can't find the lv up data, shipType={0}, lv={1}", shipType, lv));
        }

        return result;
    }

    /// <summary>
    /// Types 3 and 4 both use Laser. Any type other than 1 to 5 throws, including for monster
    /// records.
    /// </summary>
    public EquipType GetWeaponType(int shipId)
    {
        var cfg_ship_base = GetShipBaseData(shipId);
        EquipType result;
        switch (cfg_ship_base.type)
        {
            case ShipType.HuWei:
                result = EquipType.Cannon;
                break;
            case ShipType.QuZhu:
                result = EquipType.Missile;
                break;
            case ShipType.XunYang:
                result = EquipType.Laser;
                break;
            case ShipType.ZhanLie:
                result = EquipType.Laser;
                break;
            case ShipType.HangMu:
                result = EquipType.Plane;
                break;
            default:
                throw new Exception(string.Format("Undefind ship type, shipId={0}, shipType={1} ", shipId,
                    cfg_ship_base.type));
        }

        return result;
    }

    /// <summary>
    /// Accepts only types 1 to 5; anything else throws.
    /// </summary>
    public string GetShipTypeNameByType(int type)
    {
        string result;
        switch (type)
        {
            case 1:
                result = Lang.Get("护卫舰");
                break;
            case 2:
                result = Lang.Get("驱逐舰");
                break;
            case 3:
                result = Lang.Get("巡洋舰");
                break;
            case 4:
                result = Lang.Get("战列舰");
                break;
            case 5:
                result = Lang.Get("航母");
                break;
            default:
                throw new Exception("can't find the ship type:" + type);
        }

        return result;
    }

    /// <summary>
    /// Chooses the data source from the id range. Player ids read PlayerData and throw if missing.
    /// Dungeon ids read the rebel table. Every other range, including Special and boss ranges,
    /// reads the world-monster table and falls back to a default record (type 2, quality 1, display
    /// "quzhu_1", empty name) when nothing is found.
    /// </summary>
    public cfg_ship_base GetShipBaseData(int shipId)
    {
        var shipDataType = GetShipDataType(shipId);
        cfg_ship_base cfg_ship_base;
        if (shipDataType == ShipDataType.Player)
        {
            cfg_ship_base = GetPlayerShipData(shipId);
        }
        else if (shipDataType == ShipDataType.DungeonMonster)
        {
            cfg_ship_base = Cfg.Rebel.GetDungeonMonst(shipId);
        }
        else
        {
            cfg_ship_base = Cfg.WorldMonst.GetData(shipId);
            if (cfg_ship_base == null)
            {
                cfg_ship_base = new cfg_ship_base
                {
                    ship_id = shipId,
                    name = "",
                    display = "quzhu_1",
                    type = 2,
                    qua = 1
                };
            }
        }

        // Only a null from the dungeon lookup can reach this check, since the player branch throws
        // itself and the last branch substitutes a default.
        if (cfg_ship_base == null)
        {
            throw new Exception("Cant find the shipBaseData, shipId = " + shipId);
        }

        return cfg_ship_base;
    }

    /// <summary>
    /// Cannon and Laser ships share one label, and Missile and Plane ships share the other.
    /// </summary>
    public string GetShipPowerName(int shipId)
    {
        var weaponType = GetWeaponType(shipId);
        switch (weaponType)
        {
            case EquipType.Cannon:
            case EquipType.Laser:
                return Lang.Get("激光秒伤");
            case EquipType.Missile:
            case EquipType.Plane:
                return Lang.Get("制空秒伤");
            default:
                throw new KeyNotFoundException("Can't find the type of weapon: " + weaponType);
        }
    }

    public string GetWeaponTypeName(int shipId)
    {
        var weaponType = GetWeaponType(shipId);
        switch (weaponType)
        {
            case EquipType.Cannon:
                return Lang.Get("穿甲炮");
            case EquipType.Laser:
                return Lang.Get("激光");
            case EquipType.Missile:
                return Lang.Get("导弹");
            case EquipType.Plane:
                return Lang.Get("战机");
        }

        throw new KeyNotFoundException("Can't find the type of weapon: " + weaponType);
    }

    public UnityEngine.Sprite GetWeaponIcon(int shipId)
    {
        var weaponType = GetWeaponType(shipId);
        return Cfg.Equip.GetEquipTypeIcon(weaponType);
    }

    /// <summary>
    /// Icon from the ship's display key, which works for monster ids as well.
    /// </summary>
    public UnityEngine.Sprite GetShipIcon(int shipId)
    {
        return GetShipIcon(GetShipBaseData(shipId).display);
    }

    /// <summary>
    /// Keeps the first underscore segment and rejoins the rest. "quzhu_1" loads
    /// "ShipIcons/ship_quzhu_1", and "new_boss_006" loads "ShipIcons/ship_new_boss_006". A key with
    /// no underscore gives "ship_x_" with nothing after the underscore.
    /// </summary>
    public UnityEngine.Sprite GetShipIcon(string display)
    {
        var segments = display.Split('_');
        var tailSegments = new string[segments.Length - 1];
        Array.Copy(segments, 1, tailSegments, 0, tailSegments.Length);
        var sprite = JDResources.Load<UnityEngine.Sprite>(string.Format("ShipIcons/ship_{0}_{1}", segments[0],
            string.Join("_", tailSegments)));
        // A missing icon yields a sprite made from no texture and a zero rect instead of null, so
        // callers do not need a null check.
        if (sprite == null)
        {
            return UnityEngine.Sprite.Create(null, UnityEngine.Rect.zero, UnityEngine.Vector2.zero);
        }

        return sprite;
    }

    /// <summary>
    /// Unlike GetShipIcon, a missing sprite throws here.
    /// </summary>
    public UnityEngine.Sprite GetShipIconByString(string name)
    {
        var sprite = JDResources.Load<UnityEngine.Sprite>(string.Format($"ShipIcons/{name}"));
        if (sprite == null)
        {
            throw new Exception(string.Format($"Can't find the ship icon, name={name}"));
        }

        return sprite;
    }

    /// <summary>
    /// Builds "ShipTypeIcons/{type}_0_{0 or 1}", so type 3 highlighted loads "ShipTypeIcons/3_0_1".
    /// </summary>
    public UnityEngine.Sprite GetShipTypeIcon(int shipType, bool isHighLight = false)
    {
        var arg = isHighLight ? 1 : 0;
        return JDResources.Load<UnityEngine.Sprite>(string.Format("ShipTypeIcons/{0}_0_{1}", shipType, arg));
    }

    /// <summary>
    /// The offset is added first and then appended as text: type 1 loads "Icon/icon_293" and type 5
    /// loads "Icon/icon_297".
    /// </summary>
    public UnityEngine.Sprite GetShipTypeNewIcon(int shipType)
    {
        return JDResources.Load<UnityEngine.Sprite>(string.Format("Icon/icon_29{0}", shipType + 2));
    }

    /// <summary>
    /// Type 1 loads "Icon/icon_404", and type 5 loads "Icon/icon_408".
    /// </summary>
    public UnityEngine.Sprite GetShipTypeNewIcon2(int shipType)
    {
        return JDResources.Load<UnityEngine.Sprite>(string.Format("Icon/icon_40{0}", shipType + 3));
    }

    /// <summary>
    /// Type 0 has its own fixed icon. Otherwise type 1 loads "Icon/icon_435", and type 6 appends 10
    /// to give "Icon/icon_4310".
    /// </summary>
    public UnityEngine.Sprite GetShipTypeNewIcon3(int shipType)
    {
        if (shipType == 0)
        {
            return JDResources.Load<UnityEngine.Sprite>("Icon/icon_486");
        }

        return JDResources.Load<UnityEngine.Sprite>(string.Format("Icon/icon_43{0}", shipType + 4));
    }

    public int GetShipType(int shipId)
    {
        return GetShipBaseData(shipId).type;
    }

    public UnityEngine.GameObject GetShipPfb(int shipId)
    {
        return GetShipPfb(GetShipBaseData(shipId).display);
    }

    /// <summary>
    /// Needs at least two underscore segments, or segments[1] throws IndexOutOfRangeException. Only
    /// the first three segments are used: "quzhu_1" gives "Ships/PFB_ship_quzhu_1", and "a_b_c_d"
    /// drops "_d".
    /// </summary>
    public UnityEngine.GameObject GetShipPfb(string display)
    {
        var segments = display.Split('_');
        var text = string.Format("Ships/PFB_ship_{0}_{1}", segments[0], segments[1]);
        if (segments.Length >= 3)
        {
            text = text + "_" + segments[2];
        }

        var gameObject = JDResources.Load<UnityEngine.GameObject>(text);
        if (gameObject == null)
        {
            throw new Exception(string.Format("Can't find the ship prefab, display={0}, path={1}", display, text));
        }

        return gameObject;
    }

    public UnityEngine.GameObject GetShipAnimPfb(int shipId)
    {
        return GetShipAnimPfb(GetShipBaseData(shipId).display);
    }

    /// <summary>
    /// Path is "pfb_" plus the whole display key. A missing prefab throws.
    /// </summary>
    private UnityEngine.GameObject GetShipAnimPfb(string display)
    {
        var text = string.Format("pfb_{0}", display);
        var gameObject = JDResources.Load<UnityEngine.GameObject>(text);
        if (gameObject == null)
        {
            throw new Exception(
                string.Format("Can't find the ship anim prefab, display={0}, path={1}", display, text));
        }

        return gameObject;
    }

    /// <summary>
    /// Without a parent, the instance is created at the scene root.
    /// </summary>
    public UnityEngine.GameObject GetShipObject4Show(int shipId, bool lod = false)
    {
        return GetShipObject4ShowWithParent(shipId, lod, null);
    }

    public UnityEngine.GameObject GetShipObject4ShowWithParent(int shipId, bool lod, UnityEngine.Transform parent)
    {
        return GetShipObject4ShowWithParent(GetShipBaseData(shipId).display, lod, parent);
    }

    /// <summary>
    /// Returns a new instance, not the loaded asset, so the caller owns the object and must destroy
    /// it. Display keys containing "new_boss" skip the show and LOD paths and instantiate the plain
    /// ship prefab via Cfg.Ship.GetShipPfb, which throws when the prefab is missing.
    /// </summary>
    public UnityEngine.GameObject GetShipObject4ShowWithParent(string display, bool lod,
        UnityEngine.Transform parent)
    {
        var segments = display.Split('_');
        if (display.Contains("new_boss"))
        {
            // This one boss key is redirected to its "x" variant before loading.
            if (display == "new_boss_006")
            {
                display = "new_boss_006x";
            }

            UnityEngine.GameObject gameObject;
            if (parent != null)
            {
                gameObject = UnityEngine.Object.Instantiate(Cfg.Ship.GetShipPfb(display), parent);
            }
            else
            {
                gameObject = UnityEngine.Object.Instantiate(Cfg.Ship.GetShipPfb(display));
            }

            return gameObject;
        }

        // For "huwei_2" this gives "SHIP/Show/PFB_ship_show_huweiLV2". A third segment is appended
        // with an underscore.
        var text = string.Format("SHIP/Show/PFB_ship_show_{0}LV{1}", segments[0], segments[1]);
        if (segments.Length >= 3)
        {
            text = text + "_" + segments[2];
        }

        // LOD replaces the show path entirely: "huwei_2" becomes "SHIP/LOD/PFB_ship_huwei_2_LOD1".
        if (lod)
        {
            text = string.Format("SHIP/LOD/PFB_ship_{0}_{1}_LOD1", segments[0], segments[1]);
            if (segments.Length >= 3)
            {
                text = text + "_" + segments[2];
            }
        }

        UnityEngine.GameObject showObject;
        if (parent != null)
        {
            showObject = UnityEngine.Object.Instantiate(JDResources.Load<UnityEngine.GameObject>(text), parent);
        }
        else
        {
            showObject = UnityEngine.Object.Instantiate(JDResources.Load<UnityEngine.GameObject>(text));
        }

        // The huwei and quzhu display families are enlarged to 1.2 times their size. Other
        // families keep the prefab's scale.
        switch (segments[0])
        {
            case "huwei":
                showObject.transform.localScale = UnityEngine.Vector3.one * 1.2f;
                break;
            case "quzhu":
                showObject.transform.localScale = UnityEngine.Vector3.one * 1.2f;
                break;
        }

        if (showObject == null)
        {
            throw new Exception(string.Format("Can't find the ship prefab, display={0}, path={1}", display, text));
        }

        return showObject;
    }

    public bool IsPlayerShip(int shipId)
    {
        return GetShipDataType(shipId) == ShipDataType.Player;
    }

    /// <summary>
    /// Ranges are tested in this order, and each returns on its first match. Ids outside every
    /// range, such as 0, 100, 40000 or 550000, reach the throw. Player ids are the eight-digit
    /// range 10000000 to 99999999.
    /// </summary>
    private ShipDataType GetShipDataType(int shipId)
    {
        if (shipId >= 1 && shipId <= 99)
        {
            return ShipDataType.Special;
        }

        if (shipId > 100 && shipId <= 9999)
        {
            return ShipDataType.WildMonster;
        }

        if (shipId >= 10000 && shipId <= 39999)
        {
            return ShipDataType.NpcStarMonster;
        }

        if (shipId >= 200000 && shipId <= 259999)
        {
            return ShipDataType.ShipYardMonster;
        }

        if (shipId >= 50000 && shipId <= 99999)
        {
            return ShipDataType.WorldMonster;
        }

        // Dungeon ids form two blocks, with the ship-yard block 200000 to 259999 between them.
        if (shipId >= 100000 && shipId <= 199999 || shipId >= 260000 && shipId <= 399999)
        {
            return ShipDataType.DungeonMonster;
        }

        if (shipId >= 400000 && shipId <= 500000)
        {
            return ShipDataType.WorldMonster;
        }

        if (shipId >= 601000 && shipId <= 601029)
        {
            return ShipDataType.GeminiBoss;
        }

        if (shipId >= 604000 && shipId <= 604999)
        {
            return ShipDataType.PlanetContendNPC;
        }

        if (shipId >= 10000000 && shipId <= 99999999)
        {
            return ShipDataType.Player;
        }

        if (shipId >= 800101 && shipId <= 800118)
        {
            return ShipDataType.Act2094Boss;
        }

        if (shipId >= 610000 && shipId <= 629999)
        {
            return ShipDataType.Act2117Rebel;
        }

        throw new Exception("can't find the shipDataType of shipId: " + shipId);
    }

    /// <summary>
    /// Builds a level-start snapshot of a player ship. stat_mod must hold at least seven
    /// '|'-separated integers in this order: cannon, laser, missile, plane, shield, anti-aircraft,
    /// hp.
    /// </summary>
    public P_ShipInfo ToShipInfo(int shipid)
    {
        var playerShipData = GetPlayerShipData(shipid);
        var cfg_lv = playerShipData.stat_mod.Split('|');
        var list = ListPool<int>.Get();
        foreach (var value in cfg_lv)
        {
            list.Add(int.Parse(value));
        }

        var begin_stat_lv = playerShipData.begin_stat_lv;
        // Ships with special_tag above 0 use the quality's second modifier. A quality missing from
        // ShipQuaData throws.
        var quaMod = IsUniqueShip(shipid) ? ShipQuaData[playerShipData.qua].ship_qua_mod2 : ShipQuaData[playerShipData.qua].ship_qua_mod;
        var p_ShipInfo = new P_ShipInfo();
        p_ShipInfo.ship_id = shipid;
        // The product is formed before the division. For example, hp stat 120, begin_stat_lv 2 and
        // modifier 15000 give 120*2*15000/10000 = 360; with integer operands any remainder is
        // truncated.
        p_ShipInfo.hp_max = list[6] * begin_stat_lv * quaMod / 10000;
        p_ShipInfo.cannon = list[0] * begin_stat_lv * quaMod / 10000;
        p_ShipInfo.laser = list[1] * begin_stat_lv * quaMod / 10000;
        p_ShipInfo.shield = list[4] * begin_stat_lv * quaMod / 10000;
        p_ShipInfo.anti_aircraft = list[5] * begin_stat_lv * quaMod / 10000;
        p_ShipInfo.plane = list[3] * begin_stat_lv * quaMod / 10000;
        p_ShipInfo.missile = list[2] * begin_stat_lv * quaMod / 10000;
        p_ShipInfo.qua = playerShipData.qua;
        p_ShipInfo.type = playerShipData.type;
        p_ShipInfo.display = playerShipData.display;
        // The list goes back to the pool here, so no reference to it may outlive this call.
        ListPool<int>.Release(list);
        return p_ShipInfo;
    }

    public cfg_ship_trait GetShipTrait(int id)
    {
        ShipTraitData.TryGetValue(id, out var result);
        if (result == null)
        {
            throw new KeyNotFoundException("Can't find ship trait data, id =  " + id);
        }

        return result;
    }

    /// <summary>
    /// Returns the ship's itemid, which is 0 or below when the ship has no item; only ships with
    /// itemid above 0 appear in ItemRefShip.
    /// </summary>
    public int GetPlayerShipBlueprint(int shipId)
    {
        PlayerData.TryGetValue(shipId, out var result);
        if (result == null)
        {
            throw new KeyNotFoundException("Can't find npc ship data, shipId =  " + shipId);
        }

        return result.itemid;
    }

    /// <summary>
    /// Keyed by the ship's type, so every ship of one type shares the same text. A type outside
    /// 1..5 throws.
    /// </summary>
    public string GetShipTypeTrait(int shipId)
    {
        var shipType = GetShipType(shipId);
        _shipTypeTrait.TryGetValue(shipType, out var result);
        if (result == null)
        {
            throw new KeyNotFoundException("Undefined ShipTypeTrait, shipType: " + shipType);
        }

        return result;
    }

    public string GetShipTypeTraitDetail(int shipId)
    {
        var shipType = GetShipType(shipId);
        _shipTypeTraitDetail.TryGetValue(shipType, out var result);
        if (result == null)
        {
            throw new KeyNotFoundException("Undefined ShipTypeTrait, shipType: " + shipType);
        }

        return result;
    }

    /// <summary>
    /// step_item_num_set is '|'-separated and indexed by star level. For "10|20|40", starlv 1 gives
    /// 20 and starlv 3 gives 0. An empty set also gives 0.
    /// </summary>
    public int GetNextLvPickNum(int shipid, int starlv)
    {
        var step_item_num_set = GetPlayerShipData(shipid).step_item_num_set;
        if (string.IsNullOrEmpty(step_item_num_set))
        {
            return 0;
        }

        var stepItemNums = step_item_num_set.Split('|');
        if (starlv >= stepItemNums.Length)
        {
            return 0;
        }

        return int.Parse(stepItemNums[starlv]);
    }

    /// <summary>
    /// Always builds nine slots. A shorter equip_slot_type leaves the remaining entries at 0 cast
    /// to EquipType, and equip_slot_lv must supply at least nine unlock levels. Add throws if the
    /// ship is already cached, so callers check ShipEquipSlot first.
    /// </summary>
    private void UpdateShipEquipSlotData(int shipid)
    {
        var slotTypes = new int[9];
        var slotTypeTexts = GetPlayerShipData(shipid).equip_slot_type.Split(',');
        for (int i = 0, length = slotTypeTexts.Length; i < length; i++)
        {
            slotTypes[i] = int.Parse(slotTypeTexts[i]);
        }

        var list = new List<ShipEquipSlotData>();
        for (int j = 0, length2 = slotTypes.Length; j < length2; j++)
        {
            var slotType = slotTypes[j];
            list.Add(new ShipEquipSlotData
            {
                type = (EquipType)slotType,
                unlock_lv = SlotUnlockData[shipid][j]
            });
        }

        ShipEquipSlot.Add(shipid, list);
    }

    /// <summary>
    /// Builds and caches the slot list on first request. Later calls return the same list instance,
    /// so changing it changes the cache.
    /// </summary>
    public List<ShipEquipSlotData> GetEquipSlotData(int shipid)
    {
        if (!ShipEquipSlot.ContainsKey(shipid))
        {
            UpdateShipEquipSlotData(shipid);
        }

        return ShipEquipSlot[shipid];
    }

    /// <summary>
    /// order is 1-based, so order 1 reads the first slot.
    /// </summary>
    public EquipType GetEquipTypeBySlot(int shipid, int order)
    {
        if (!ShipEquipSlot.ContainsKey(shipid))
        {
            UpdateShipEquipSlotData(shipid);
        }

        return ShipEquipSlot[shipid][order - 1].type;
    }

    
    /// <summary>
    /// Assigns each ship in a team of at most six to a position from 1 to 6. Front positions fill
    /// in the order 2, 1, 3 and back positions in the order 4, 5, 6. Weight 1 prefers the front,
    /// weight 3 prefers the back, and any other weight goes to the front while the front is not
    /// ahead of the back.
    /// </summary>
    public int[] SortOrder(List<int> shipWeight)
    {
        if (shipWeight.Count > 6)
        {
            throw new Exception("a team ships count shouldn't >6 now=" + shipWeight.Count);
        }

        var positions = new int[6];
        var frontCount = 0;
        var backCount = 0;
        var frontSlots = new int[]
        {
            2,
            1,
            3
        };
        var backSlots = new int[]
        {
            4,
            5,
            6
        };
        // Because at most six ships are placed, the other side always has room when the preferred
        // side is full. For example, weights [3,1,2,2] give [4,2,1,5,0,0], and positions for
        // missing ships stay 0.
        for (var i = 0; i < shipWeight.Count; i++)
        {
            var weight = shipWeight[i];
            int position;
            switch (weight)
            {
                case 1:
                    if (frontCount <= 2)
                    {
                        position = frontSlots[frontCount];
                        frontCount++;
                    }
                    else
                    {
                        position = backSlots[backCount];
                        backCount++;
                    }

                    break;
                case 3:
                    if (backCount <= 2)
                    {
                        position = backSlots[backCount];
                        backCount++;
                    }
                    else
                    {
                        position = frontSlots[frontCount];
                        frontCount++;
                    }

                    break;
                default:
                    if (frontCount <= backCount && frontCount <= 2)
                    {
                        position = frontSlots[frontCount];
                        frontCount++;
                    }
                    else
                    {
                        position = backSlots[backCount];
                        backCount++;
                    }

                    break;
            }

            positions[i] = position;
        }

        return positions;
    }

    /// <summary>
    /// Null means the ship has no linked captain. Otherwise this returns the captain record from
    /// the first captain-ship row read in Init.
    /// </summary>
    public cfg_captain FindUniqueCaptain(int shipId)
    {
        if (!_shipIdToUniqueCaptain.ContainsKey(shipId))
        {
            return null;
        }

        return Cfg.Captain.GetCaptainData(_shipIdToUniqueCaptain[shipId].captain_id);
    }

    /// <summary>
    /// Null means the captain has no linked ship. The ship is looked up through Cfg.Ship rather
    /// than this instance.
    /// </summary>
    public cfg_battle_ship FindUniqueShip(int cid)
    {
        if (!_captainIdToUniqueShip.ContainsKey(cid))
        {
            return null;
        }

        return Cfg.Ship.GetPlayerShipData(_captainIdToUniqueShip[cid].ship_id);
    }

    public cfg_captain_ship GetUniqueDataByShipId(int shipId)
    {
        if (!_shipIdToUniqueCaptain.ContainsKey(shipId))
        {
            return null;
        }

        return _shipIdToUniqueCaptain[shipId];
    }

    public cfg_captain_ship GetUniqueDataByCaptainId(int cid)
    {
        if (!_captainIdToUniqueShip.ContainsKey(cid))
        {
            return null;
        }

        return _captainIdToUniqueShip[cid];
    }

    /// <summary>
    /// GetPlayerShipData throws for unknown ids, so this throws rather than returning false for
    /// them.
    /// </summary>
    public bool IsUniqueShip(int shipId)
    {
        var playerShipData = GetPlayerShipData(shipId);
        return playerShipData != null && playerShipData.special_tag > 0;
    }

    public int GetCollectPoint(int ship_id)
    {
        return GetPlayerShipData(ship_id).collect_point;
    }

    /// <summary>
    /// Counts leading slots whose unlock level is at or below the ship's current level, stopping at
    /// the first locked slot. This relies on unlock levels ascending. With "1,5,10,20" and level 12
    /// the count is 3.
    /// </summary>
    public int GetUnlockEquipSlotCount(int shipId)
    {
        if (!SlotUnlockData.ContainsKey(shipId))
        {
            throw new Exception("Can't find the slot unlock data, shipId = " + shipId);
        }

        var shipLv = Singleton<ShipYardInfo>.Instance.GetShipLv(shipId);
        var unlockedCount = 0;
        for (var i = 0; i < SlotUnlockData[shipId].Count; i++)
        {
            if (SlotUnlockData[shipId][i] > shipLv)
            {
                break;
            }

            unlockedCount++;
        }

        return unlockedCount;
    }

    /// <summary>
    /// Groups slot types into parts: 0 for the four weapon types, 1 for Shield and 2 for Hp. Counts
    /// every unlocked slot in the part needType, without stopping at the first locked one. Builds
    /// the slot cache if needed.
    /// </summary>
    public int GetUnlockEquipSlotCountByEquipType(int shipId, int needType)
    {
        var equipSlotData = GetEquipSlotData(shipId);
        var part = 0;
        var unlockedCount = 0;
        var shipLv = Singleton<ShipYardInfo>.Instance.GetShipLv(shipId);
        for (var i = 0; i < equipSlotData.Count; i++)
        {
            var shipEquipSlotData = equipSlotData[i];
            switch (shipEquipSlotData.type)
            {
                case EquipType.Cannon:
                case EquipType.Missile:
                case EquipType.Laser:
                case EquipType.Plane:
                    part = 0;
                    break;
                case EquipType.Shield:
                    part = 1;
                    break;
                case EquipType.Hp:
                    part = 2;
                    break;
            }

            if (shipLv >= shipEquipSlotData.unlock_lv && needType == part)
            {
                unlockedCount++;
            }
        }

        return unlockedCount;
    }

    /// <summary>
    /// Part 0 is resolved to this ship's own weapon type, so it matches only weapon slots of that
    /// type.
    /// </summary>
    public EquipType GetEquipTypeByPart(int shipId, int part)
    {
        switch (part)
        {
            case 0:
                return GetWeaponType(shipId);
            case 1:
                return EquipType.Shield;
            case 2:
                return EquipType.Hp;
        }

        throw new Exception("can't find equip part");
    }

    /// <summary>
    /// Reads the cache directly, so GetEquipSlotData or GetEquipTypeBySlot must already have run
    /// for shipId, or the indexer throws. Returns the 1-based slot number of the index-th (0-based)
    /// slot whose type matches the part, or -1. For slots [Laser, Shield, Laser, Hp] on a laser
    /// ship, type 0 and index 1 give 3.
    /// </summary>
    public int GeteEquipSlotByTypeAndIndex(int shipId, int type, int index)
    {
        var list = ShipEquipSlot[shipId];
        var matchCount = 0;
        for (var i = 0; i < list.Count; i++)
        {
            var shipEquipSlotData = list[i];
            var equipTypeByPart = GetEquipTypeByPart(shipId, type);
            if (shipEquipSlotData.type == equipTypeByPart)
            {
                if (matchCount == index)
                {
                    return i + 1;
                }

                matchCount++;
            }
        }

        return -1;
    }

    /// <summary>
    /// Ship type (1 to 5) to a map from level to exp; the tables are created and filled in Init.
    /// </summary>
    private readonly Dictionary<int, Dictionary<int, long>> _lvDataByShipType;
    /// <summary>
    /// Lazy per-ship cache of slot lists, filled by UpdateShipEquipSlotData.
    /// </summary>
    private readonly Dictionary<int, List<ShipEquipSlotData>> ShipEquipSlot;
    private Dictionary<int, cfg_captain_ship> _shipIdToUniqueCaptain;
    private Dictionary<int, cfg_captain_ship> _captainIdToUniqueShip;
    /// <summary>
    /// Trait texts keyed by ship type 1 to 5, matching the ShipType constants.
    /// </summary>
    private readonly Dictionary<int, string> _shipTypeTrait;
    private readonly Dictionary<int, string> _shipTypeTraitDetail;

    /// <summary>
    /// Creates empty lookup tables and fills the two trait tables. The level, slot and captain
    /// tables stay empty until Init or the first slot request.
    /// </summary>
    public DataShip()
    {
        _lvDataByShipType = new Dictionary<int, Dictionary<int, long>>(5);
        ShipEquipSlot = new Dictionary<int, List<ShipEquipSlotData>>();
        _shipIdToUniqueCaptain = new Dictionary<int, cfg_captain_ship>();
        _captainIdToUniqueShip = new Dictionary<int, cfg_captain_ship>();
        _shipTypeTrait = new Dictionary<int, string>
        {
            {1, Lang.Get("前排战舰，激光防御")},
            {2, Lang.Get("通用战舰，攻守兼备")},
            {3, Lang.Get("前排战舰，制空防御")},
            {4, Lang.Get("后排战舰，激光攻击")},
            {5, Lang.Get("后排战舰，制空攻击")}
        };
        _shipTypeTraitDetail = new Dictionary<int, string>
        {
            {
                1,
                Lang.Get("坚实的防御型战舰，能够有效地抵抗敌方的激光攻击，作为攻击用的激光炮也同样能让对手吃尽苦头。")
            },
            {
                2,
                Lang.Get("能够根据舰队配置而调整自身定位的百搭型战舰，攻守兼备的特性使得它在任何战场都能发挥作用。")
            },
            {
                3,
                Lang.Get("舰队最可靠的守护者，对制空攻击有着优良的防御性能，同时还能使用搭载的激光炮反击来犯之敌。")
            },
            {
                4,
                Lang.Get(
                    "融合众多高尖端科技的攻击型战舰，其舰身搭载的新型激光炮可以摧毁一切敌人，但因为过于追求破坏力而导致防御性能较差。")
            },
            {5, Lang.Get("体型庞大的攻击型战舰，可以释放搭载的战机对敌方进行毁灭性的制空打击，但自身却较为脆弱。")}
        };
    }
}

/// <summary>
/// Integer ship type codes 1 to 5, compared against the int type field of ship records. The same
/// values key the level tables, type names and trait tables in DataShip.
/// </summary>
public class ShipType
{
    public const int HuWei = 1;

    public const int QuZhu = 2;

    public const int XunYang = 3;

    public const int ZhanLie = 4;

    public const int HangMu = 5;

    // Weapon of each type, as GetFirePower reads them: 1 cannon, 2 missile, 3/4 laser, 5 plane.
    public const int Gun = 1;

    public const int Missile = 2;

    public const int Lazer = 3;

    public const int Pronunciamento = 4;

    public const int Plane = 5;
}
