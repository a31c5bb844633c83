/*
 * Wraps an item id and two integers so UI code can get an icon, quality, count, name and
 * description without knowing what kind of item it is. Each public getter tests Itemid in a fixed
 * order: ship ids first through GLobal.IsShip, then reserved ids such as 100, 300, 400, 500, 501,
 * 600, 810, 602 and 310. Anything unmatched falls through to the common Cfg.Item lookups. For most
 * reserved kinds Count is not a quantity but the key of a row in another config table, and any
 * shown quantity comes from Extra. SetUI combines the getters to fill an icon, a count label and a
 * quality-tinted frame.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Immutable value type; all three fields are readonly and set only by the two constructors.
/// </summary>
public struct ItemForShow
{
    public readonly int Itemid;
    /// <summary>
    /// Private because its meaning depends on Itemid: a plain quantity for common items, a table
    /// key for equipment, radar, captain, remains, fission, title and chip kinds, and a quality
    /// level for fission-type items.
    /// </summary>
    private readonly int Count;
    /// <summary>
    /// -1 means no extra value. It is otherwise read as a count (equipment, fission, fission type,
    /// title, chip), a radar instance id, the second key of a remains row, or a particle argument.
    /// </summary>
    public readonly int Extra;

    public ItemForShow(int itemid, int count)
    {
        Itemid = itemid;
        Count = count;
        // The -1 sentinel is what GetName_Remain, GetDesc_Remain and the count fallbacks test for.
        Extra = -1;
    }

    public static ItemForShow Create(int itemid, int count, int extra = -1)
    {
        // With the default extra this yields the same value as the two-argument constructor.
        return new ItemForShow(itemid, count, extra);
    }

    public static ItemForShow Create(P_Item item)
    {
        return new ItemForShow(item.id, item.count, item.extra);
    }

    public static ItemForShow Create(string itemStr)
    {
        // Only the first parsed entry is used; its rate is stored in Extra.
        var items = GlobalUtils.ParseItem4(itemStr);
        var item = items[0];
        return new ItemForShow(item.id, item.count, item.rate);
    }

    public Sprite GetIcon()
    {
        // Ship ids are tested before the literal ids, so an id that IsShip accepts takes the ship
        // path even if it equals one of them.
        if (GLobal.IsShip(Itemid))
        {
            return GetIcon_Ship();
        }
        if (Itemid == 100)
        {
            return GetIcon_Equip();
        }
        if (Itemid == 300)
        {
            return GetIcon_Radar();
        }
        if (Itemid == 400)
        {
            return GetIcon_CaptEquip();
        }
        if (Itemid == 500)
        {
            return GetIcon_Captain();
        }
        if (Itemid == 501)
        {
            return GetIcon_CaptainSample();
        }
        if (Itemid == 600)
        {
            return GetIcon_Remain();
        }
        if (Itemid == 70016 || Itemid == 70017)
        {
            return GetIcon_Particle();
        }
        if (Itemid == 810)
        {
            return GetIcon_Fission();
        }
        if (Itemid == 602)
        {
            return GetIcon_Title();
        }
        if (Itemid == 310)
        {
            return GetIcon_Chip();
        }
        return GetIcon_Common();
    }

    public int GetQua()
    {
        if (GLobal.IsShip(Itemid))
        {
            return GetQua_Ship();
        }
        if (Itemid == 100)
        {
            return GetQua_Equip();
        }
        if (Itemid == 300)
        {
            return GetQua_Radar();
        }
        if (Itemid == 400)
        {
            return GetQua_CdrEquip();
        }
        if (Itemid == 500)
        {
            return GetQua_Captain();
        }
        if (Itemid == 501)
        {
            return GetQua_CaptainSample();
        }
        if (Itemid == 600)
        {
            return GetQua_Remain();
        }
        if (Itemid == 70016 || Itemid == 70017)
        {
            return GetQua_Particle();
        }
        if (Itemid == 810)
        {
            return GetQua_Fission();
        }
        // Checked after 810, so id 810 always takes the shop path rather than the fission-type
        // path.
        if (Cfg.Item.IsFissionItemForShow(Itemid))
        {
            return GetQua_FissionType();
        }
        if (Itemid == 310)
        {
            return GetQua_Chip();
        }
        return GetQua_Common();
    }

    public int GetCount()
    {
        if (GLobal.IsShip(Itemid))
        {
            return GetCount_Ship();
        }
        if (Itemid == 100)
        {
            return GetCount_Equip();
        }
        if (Itemid == 300)
        {
            return GetCount_Radar();
        }
        if (Itemid == 400)
        {
            return GetCount_CdrEquip();
        }
        if (Itemid == 500)
        {
            return GetCount_Captain();
        }
        if (Itemid == 501)
        {
            return GetCount_CaptainSample();
        }
        if (Itemid == 600)
        {
            return GetCount_Remain();
        }
        if (Itemid == 810)
        {
            return GetCount_Fission();
        }
        if (Cfg.Item.IsFissionItemForShow(Itemid))
        {
            return GetCount_FissionType();
        }
        if (Itemid == 602)
        {
            return GetCount_Title();
        }
        if (Itemid == 310)
        {
            return GetCount_Chip();
        }
        return GetCount_Common();
    }

    public string GetCountText()
    {
        // Resolved through the same dispatch as GetCount, so for table-keyed kinds this is the
        // derived count, not the raw Count field.
        var count = GetCount();
        //特殊处理
        switch (Itemid)
        {
            case 15:
            case 16:
            case 17:
            case 47:
            case 61:
            case 13004:
            case 13005:
            case 13006:
                // These ids show their amount as a duration; e.g. a common item with Count 5
                // outside this list renders as "x" followed by NumFormat(5).
                return GLobal.TimeFormat3(count);

            default:
                return "x" + GLobal.NumFormat(count);
        }
    }

    public string GetName()
    {
        if (GLobal.IsShip(Itemid))
        {
            return GetName_Ship();
        }
        if (Itemid == 100)
        {
            return GetName_Equip();
        }
        if (Itemid == 300)
        {
            return GetName_Radar();
        }
        if (Itemid == 400)
        {
            return GetName_CdrEquip();
        }
        if (Itemid == 500)
        {
            return GetName_Captain();
        }
        if (Itemid == 501)
        {
            return GetName_CaptainSample();
        }
        if (Itemid == 600)
        {
            return GetName_Remain();
        }
        if (Itemid == 70016 || Itemid == 70017)
        {
            return GetName_Particle();
        }
        if (Itemid == 810)
        {
            return GetName_Fission();
        }
        if (Cfg.Item.IsFissionItemForShow(Itemid))
        {
            return GetName_FissionType();
        }
        if (Itemid == 602)
        {
            return GetName_Title();
        }
        if (Itemid == 310)
        {
            return GetName_Chip();
        }
        return GetName_Common();
    }

    public string GetDesc()
    {
        if (GLobal.IsShip(Itemid))
        {
            return GetDesc_Ship();
        }
        if (Itemid == 100)
        {
            return GetDesc_Equip();
        }
        if (Itemid == 300)
        {
            return GetDesc_Radar();
        }
        if (Itemid == 400)
        {
            return GetDesc_CdrEquip();
        }
        if (Itemid == 500)
        {
            return GetDesc_Captain();
        }
        if (Itemid == 501)
        {
            return GetDesc_CaptainSample();
        }
        if (Itemid == 600)
        {
            return GetDesc_Remain();
        }
        if (Itemid == 602)
        {
            return GetDesc_Title();
        }
        return GetDesc_Common();
    }

    public bool IsCommonItem()
    {
        if (GLobal.IsShip(Itemid))
        {
            return false;
        }
        if (Itemid == 100)
        {
            return false;
        }
        if (Itemid == 300)
        {
            return false;
        }
        if (Itemid == 400)
        {
            return false;
        }
        if (Itemid == 500)
        {
            return false;
        }
        if (Itemid == 600)
        {
            return false;
        }
        if (Itemid == 70016 || Itemid == 70017)
        {
            return false;
        }
        if (Itemid == 810)
        {
            return false;
        }
        if (Cfg.Item.IsFissionItemForShow(Itemid))
        {
            return false;
        }
        return true;
    }

    public void SetUI(Image icon, Text countText, Image quaImg, bool symbol = false)
    {
        // Quality drives the frame colour through GetQuaColorHSV; the three UI arguments are all
        // dereferenced.
        quaImg.color = _ColorConfig.GetQuaColorHSV(GetQua());
        icon.sprite = GetIcon();
        // Unlike GetCountText, this always uses NumFormat, even for the time-formatted ids, and
        // adds the "x" prefix only when symbol is true.
        countText.text = symbol ? ("x" + GLobal.NumFormat(GetCount())) : GLobal.NumFormat(GetCount());
    }

    private Sprite GetIcon_Common()
    {
        return Cfg.Item.GetItemIcon(Itemid);
    }
    private int GetQua_Common()
    {
        return Cfg.Item.GetItemQua(Itemid);
    }
    private int GetCount_Common()
    {
        return Count;
    }
    private string GetName_Common()
    {
        return Cfg.Item.GetItemName(Itemid);
    }
    private string GetDesc_Common()
    {
        return Cfg.Item.GetItemDesc(Itemid);
    }

    private Sprite GetIcon_Ship()
    {
        return Cfg.Ship.GetShipIcon(Itemid);
    }
    private int GetQua_Ship()
    {
        var item = Cfg.Ship.GetPlayerShipData(Itemid);
        return item.qua;
    }
    private int GetCount_Ship()
    {
        return 1;
    }
    private string GetName_Ship()
    {
        return Cfg.Ship.GetShipName(Itemid);
    }
    private string GetDesc_Ship()
    {
        return Cfg.Ship.GetShipDesc(Itemid);
    }

    private Sprite GetIcon_Equip()
    {
        return Cfg.Equip.GetEquipIcon(Count);
    }
    private int GetQua_Equip()
    {
        var item = Cfg.Equip.GetEquipData(Count);
        // Equipment quality is read from the model field of the equip row keyed by Count.
        return item.model;
    }
    private int GetCount_Equip()
    {
        // Extra of -1 or 0 shows as 1; any other value is shown as is, e.g. Extra 3 gives 3.
        if (Extra == -1 || Extra == 0)
        {
            return 1;
        }
        return Extra;
    }
    private string GetName_Equip()
    {
        var item = Cfg.Equip.GetEquipData(Count);
        return item.name;
    }
    private string GetDesc_Equip()
    {
        var item = Cfg.Equip.GetEquipData(Count);
        return item.desc;
    }

    private Sprite GetIcon_CaptEquip()
    {
        return Cfg.CaptEquip.GetCaptEquipIcon(Count);
    }
    private int GetQua_CdrEquip()
    {
        var item = Cfg.CaptEquip.GetData(Count);
        return item.qua;
    }
    private int GetCount_CdrEquip()
    {
        return 1;
    }
    private string GetName_CdrEquip()
    {
        var item = Cfg.CaptEquip.GetData(Count);
        return item.e_name;
    }
    private string GetDesc_CdrEquip()
    {
        var item = Cfg.CaptEquip.GetData(Count);
        return item.Describe;
    }

    public bool IsRadar()
    {
        return Itemid == 300;
    }

    /// <summary>
    /// Despite the parameter name, the value lands in Extra for every kind, not just radar.
    /// </summary>
    public ItemForShow(int itemid, int count, int radarId)
    {
        Itemid = itemid;
        Count = count;
        Extra = radarId;
    }
    private Sprite GetIcon_Radar()
    {
        return Cfg.Radar.GetIcon(Count);
    }
    private int GetQua_Radar()
    {
        return Cfg.Radar.GetQuailty(Count);
    }
    private int GetCount_Radar()
    {
        return 1;
    }
    private string GetName_Radar()
    {
        return Cfg.Radar.GetName(Count);
    }
    private string GetDesc_Radar()
    {
        // Extra is a radar instance id looked up in the player's radar data, not in config; if no
        // instance is found the description is empty.
        var radar = Uinfo.Instance.Radar.GetRadarInfoById(Extra);
        if (radar != null)
        {
            // Main attribute text at the instance's upgrade level, then a newline, then the extra
            // attribute lines.
            var mainDesc = Cfg.RadarAttribute.GetMainDescByLv(radar.main_attr, radar.upgrade_lv, false) + "\n";
            var extraDesc = Cfg.RadarAttribute.GetAttrsDesc(radar._extraAttr, false);
            return mainDesc + extraDesc;
        }
        return string.Empty;
    }

    public bool IsParticleM()
    {
        return (Itemid == 70016 || Itemid == 70017);
    }

    private Sprite GetIcon_Particle()
    {
        return Singleton<ParticleMInfo>.Instance.GetIconMById(Itemid, Extra);
    }
    private int GetQua_Particle()
    {
        return Singleton<ParticleMInfo>.Instance.GetQuaMById(Itemid);
    }
    private int GetCount_Particle()
    {
        return Count;
    }
    private string GetName_Particle()
    {
        return Singleton<ParticleMInfo>.Instance.GetParticleName(Itemid, Extra);
    }
    private string GetDesc_Particle()
    {
        return Cfg.Item.GetItemDesc(Itemid);
    }

    private Sprite GetIcon_Captain()
    {
        return Cfg.Captain.GetCaptainPhoto(Count);
    }
    private Sprite GetIcon_CaptainSample()
    {
        return Cfg.Captain.GetCaptainSamplePhoto(Count);
    }
    private int GetQua_Captain()
    {
        var cid = Count;
        // Captain quality comes from the player's CaptainInfo, while the sample variant below
        // reads a config template.
        return Singleton<CaptainInfo>.Instance.GetCaptainQua(cid);
    }
    private int GetQua_CaptainSample()
    {
        var sample = Cfg.Captain.GetTempCaptainData(Count);
        return sample.quality;
    }
    private int GetCount_Captain()
    {
        return 1;
    }
    private int GetCount_CaptainSample()
    {
        return 1;
    }
    private string GetName_Captain()
    {
        return Cfg.Captain.GetCaptainName(Count);
    }
    private string GetName_CaptainSample()
    {
        return Cfg.Item.GetItemName(Itemid);
    }
    private string GetDesc_Captain()
    {
        return Cfg.Captain.GetCaptainDesc(Count);
    }
    private string GetDesc_CaptainSample()
    {
        var sample = Cfg.Captain.GetTempCaptainData(Count);
        return sample.tips;
    }

    private Sprite GetIcon_Remain()
    {
        return Cfg.Remains.GetIcon(Count, 1);
    }
    private int GetQua_Remain()
    {
        return Cfg.Remains.GetQuaByMtid(Count);
    }
    private int GetCount_Remain()
    {
        return 1;
    }
    private string GetName_Remain()
    {
        // Without an extra key only Count selects the row's default name; otherwise Count and
        // Extra together pick a specific entry.
        if (Extra == -1)
        {
            return Cfg.Remains.GetDefaultName(Count);
        }

        return Cfg.Remains.GetData(Count, Extra).name;
    }
    private string GetDesc_Remain()
    {
        if (Extra == -1)
        {
            return Cfg.Remains.GetDefaultDesc(Count);
        }

        return Cfg.Remains.GetDesc(Count, Extra);
    }

    private Sprite GetIcon_Fission()
    {
        var fissionshopId = Count;
        var item = Cfg.FissionShop.GetData(fissionshopId);
        // The shop row's type, not the row itself, chooses the icon.
        return Cfg.FissionShop.GetTypeIcon2(item.type);
    }
    private int GetCount_Fission()
    {
        if (Extra == -1 || Extra == 0)
        {
            return 1;
        }
        return Extra;
    }
    private string GetDesc_Fission()
    {
        var fissionshopId = Count;
        return Cfg.FissionShop.GetData(fissionshopId).action_desc;
    }
    private int GetQua_Fission()
    {
        var fissionshopId = Count;
        // Shop level is clamped to quality 1–6, e.g. 0 becomes 1 and 9 becomes 6.
        return Mathf.Clamp(Cfg.FissionShop.GetData(fissionshopId).shop_level, 1, 6);
    }
    private string GetName_Fission()
    {
        var fissionshopId = Count;
        return Cfg.FissionShop.GetData(fissionshopId).name;
    }

    private string GetName_FissionType()
    {
        // Count indexes RomaNum directly, so it must be a valid index of that table; the same
        // Count is also returned as the quality.
        var quaName = Constans.RomaNum[Count];
        var mainName = Cfg.Item.GetItemName(Itemid);
        return Lang.Get("{0}星{1}", quaName, mainName);
    }
    private int GetQua_FissionType()
    {
        return Count;
    }
    private int GetCount_FissionType()
    {
        if (Extra == -1 || Extra == 0)
        {
            return 1;
        }
        return Extra;
    }

    private Sprite GetIcon_Title()
    {
        return Cfg.Title.GetIcon1(Count);
    }
    private int GetCount_Title()
    {
        // Returns Extra with no fallback, unlike the equipment, fission and chip counts.
        return Extra;
    }
    private string GetName_Title()
    {
        return Cfg.Title.GetTitleName(Count);
    }
    private string GetDesc_Title()
    {
        return Cfg.Title.GetTitleTips(Count);
    }
    public bool IsChip()
    {
        return Itemid == 310;
    }
    private Sprite GetIcon_Chip()
    {
        return Cfg.FleetChip.GetChipIcon(Count);
    }
    private int GetQua_Chip()
    {
        return Cfg.FleetChip.GetQuality(Count);
    }
    private int GetCount_Chip()
    {
        // Any negative Extra shows as 1, but 0 stays 0, whereas the equipment count turns 0 into
        // 1.
        if (Extra < 0) return 1;
        return Extra;
    }

    private string GetName_Chip()
    {
        return Cfg.FleetChip.GetChipData(Count).name;
    }

    public bool IsHeadFrame()
    {
        // Decided by the configured item type, not by Itemid, unlike IsRadar and IsChip.
        return Cfg.Item.GetItemType(Itemid) == ItemType.HeadFrame;
    }
}
