/*
 * Two equipment config lookups. DataEquip indexes cfg_equip rows by id and derives that id from an
 * EquipType plus a quality model, so most helpers go from type and model to GetEquipEid, then
 * GetEquipData(id), before reading names, icons, stats or upgrade costs. Upgrade checks read the
 * next model's row and compare its needitem cost with the bag. DataEquipEnhance holds enhancement
 * rows keyed by hid, a second index keyed by base id, tag and level, and two lazily built maps per
 * base id. Init must run on each class before any lookup.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Stat bonus of one equipment row as filled by GetEquipPower; which fields are set depends on
/// type, and singleValue holds the single stat of non-shield types and 0 for shields.
/// </summary>
public class EquipAddValues {
	public EquipType type;
	public int power;
	public int shield;
	public int armor;
	public int anti_aircraft;
	public int hp;
	public int singleValue;
}

/// <summary>
/// Equip颜色
/// </summary>
public class DataEquip {
	public List<cfg_equip> Data { get; set; }
	/// <summary>
	/// Id-keyed index filled in Init and never cleared, so a second Init with repeated ids throws
	/// from Add.
	/// </summary>
	private readonly Dictionary<int, cfg_equip> DataDict = new Dictionary<int, cfg_equip>();

	/// <summary>
	/// Set to an empty dictionary in Init; UnlockEquipSlotNum reads Cfg.Ship.SlotUnlockData, not
	/// this one.
	/// </summary>
	public Dictionary<int, List<int>> SlotUnlockData { get; private set; }
	/// <summary>
	/// Highest cfg.model seen in Init; it starts at 0, so it stays 0 when every model is 0 or less.
	/// </summary>
	public int MaxEquipQua { get; private set; }

	public const int WhiteQua = 1;
	public const int RedQua = 5;
	public const int PurperQua = 6;

	public void Init(List<cfg_equip> data) {
		Data = data;
		SlotUnlockData = new Dictionary<int, List<int>>();

		foreach (var cfg in data) {
			DataDict.Add(cfg.id, cfg);
			if (cfg.model > this.MaxEquipQua) {
				MaxEquipQua = cfg.model;
			}
		}
	}

	public cfg_equip GetEquipData(int id) {
		cfg_equip equip;
		if (DataDict.TryGetValue(id, out equip)) {
			return equip;
		}

		return null;
	}

	public string GetEquipBaseName(EquipType type){
		switch (type) {
		case EquipType.Cannon:
			return Lang.Get("穿甲炮");
		case EquipType.Laser:
			return Lang.Get("激光炮");
		case EquipType.Missile:
			return Lang.Get("导弹");
		case EquipType.Plane:
			return Lang.Get("战机");
		case EquipType.Hp:
			return Lang.Get("扩容仓");
		case EquipType.Shield:
			return Lang.Get("防护盾");
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// The four weapon types add their enum value times 100, Hp adds 600 and Shield 500; any other
	/// type returns model unchanged. Example: Hp with model 3 gives 603.
	/// </summary>
	public int GetEquipEid(EquipType type, int model)
	{
		int eid = model;
		switch (type)
		{
		case EquipType.Cannon:
		case EquipType.Missile:
		case EquipType.Laser:
		case EquipType.Plane:
			eid += (int)type * 100;
			break;
		case EquipType.Hp:
			eid += 600;
			break;
		case EquipType.Shield:
			eid += 500;
			break;
		}
		return eid;
	}

	/// <summary>
	/// 通过装备类型与品质获取到对应的装备信息
	/// </summary>
	/// <returns>The equip data.</returns>
	/// <param name="type">Type.</param>
	/// <param name="model">Model.</param>
	public cfg_equip GetEquipData(EquipType type, int model) {
		int id = GetEquipEid(type, model);

		return GetEquipData(id);
	}

	/// <summary>
	/// 获取升级装备品质下一级 type目前用来区分炮台&制空机 后续改动需要注意
	/// </summary>
	/// <returns>The next equip data.</returns>
	/// <param name="equip">Equip.</param>
	public cfg_equip GetNextEquipData(cfg_equip equip) {
		return GetNextEquipData(equip.equipType, equip.model);
	}

	/// <summary>
	/// Tries model + 1 and falls back to the same model, so at top quality the result's model
	/// equals the input, which IsLvUpEnough uses to detect the maximum; null only when neither row
	/// exists.
	/// </summary>
	public cfg_equip GetNextEquipData(EquipType type, int model) {
		cfg_equip nextQua = GetEquipData(type, model + 1);

		if (nextQua == null) {
			nextQua = GetEquipData(type, model);
		}

		return nextQua;
	}

	public int GetEquipQua(EquipType type, int model) {
		var data = GetEquipData(type, model);
		if (data != null) {
			return data.model;
		}

		return 0;
	}

	public int GetEquipQua(int id) {
		var data = GetEquipData(id);
		if (data != null) {
			return data.model;
		}

		return 0;
	}

	/// <summary>
	/// {0} is the localized label, {1} the value and {2} the hex color inside a Color tag; Shield
	/// uses a localized template with anti_aircraft as {0} and shield as {1}, and unlisted types
	/// get a debug string naming the type.
	/// </summary>
	public string GetEquipTypeName(EquipAddValues values, string valueColor = "ffffffff") {
		string str;

		switch (values.type) {
		case EquipType.Cannon:
		case EquipType.Laser:
			str = string.Format("{0}+<Color=#{2}>{1}</Color>", Lang.Get("激光秒伤"), values.power, valueColor);
			break;
		case EquipType.Missile:
		case EquipType.Plane:
			str = string.Format("{0}+<Color=#{2}>{1}</Color>", Lang.Get("制空秒伤"), values.power, valueColor);
			break;
		case EquipType.Shield:
			str = string.Format(Lang.Get("制空防御+<Color=#{2}>{0}</Color>\n激光防御+<Color=#{2}>{1}</Color>"), values.anti_aircraft, values.shield, valueColor);
			break;
		case EquipType.Hp:
			str = string.Format("{0}+<Color=#{2}>{1}</Color>", Lang.Get("士兵载量"), values.hp, valueColor);
			break;
		default:
			str = "undefined equip - " + values.type;
			break;
		}

		return str;
	}

	/// <summary>
	/// Same texts as GetEquipTypeName without color markup; the shield pair is separated by a tab
	/// instead of a newline.
	/// </summary>
	public string GetNewEquipTypeName(EquipAddValues values) {
		string str;

		switch (values.type) {
			case EquipType.Cannon:
			case EquipType.Laser:
				str = string.Format("{0}+{1}", Lang.Get("激光秒伤"), values.power);
				break;
			case EquipType.Missile:
			case EquipType.Plane:
				str = string.Format("{0}+{1}", Lang.Get("制空秒伤"), values.power);
				break;
			case EquipType.Shield:
				str = string.Format(Lang.Get("制空防御+{0}\t激光防御+{1}"), values.anti_aircraft, values.shield);
				break;
			case EquipType.Hp:
				str = string.Format("{0}+{1}", Lang.Get("士兵载量"), values.hp);
				break;
			default:
				str = "undefined equip - " + values.type;
				break;
		}

		return str;
	}

	/// <summary>
	/// An unknown type and model give a null row, so reading name throws; the other name and icon
	/// helpers below behave the same way.
	/// </summary>
	public string GetEquipName(EquipType type, int model) {
		return GetEquipData(type, model).name;
	}

	public string GetEquipName(cfg_equip equip) {
		return GetEquipData(equip.equipType, equip.model).name;
	}

	/// <summary>
	/// A known nonzero enhancement hid prefixes its tag name; hid 0 or an unknown hid gives the
	/// plain name.
	/// </summary>
	public string GetEquipName(int id, int hid = 0) {
		var cfg = GetEquipData(id);
		if (Cfg.EquipEnhance.IsEquipEnhanced(hid)) {
			string sectName = Cfg.EquipEnhance.GetTagNameByHid(hid);
			return Lang.Get("{0}型{1}", sectName, cfg.name);
		}

		return cfg.name;
	}

	/// <summary>
	/// A call with one argument binds here, because C# prefers the overload that needs no omitted
	/// optional parameter.
	/// </summary>
	public string GetEquipName(int id) {
		return GetEquipData(id).name;
	}

	/// <summary>
	/// True when a higher quality row exists and the bag holds enough of each item in its needitem;
	/// items for which DataItem.IsRes is true are not checked here.
	/// </summary>
	public bool IsLvUpEnough(EquipType type, int model) {
		var nextQua = GetNextEquipData(type, model);
		if (nextQua.model == model) {// 已达到最高品质，无法继续升级
			return false;
		}

		var items = GlobalUtils.ParseItem(nextQua.needitem);

		// 所需材料
		foreach (var item in items) {
			if (!DataItem.IsRes(item.id)) {
				if (item.count > Uinfo.Instance.Bag.GetItemCount(item.id)) {
					return false;						
				}
			}		
		}

		return true;
	}

	public Sprite GetEquipIcon(EquipType type, int model) {
		return JDResources.Load<Sprite>("Equip/" + GetEquipData(type, model).icon);
	}

	public Sprite GetEquipIcon(int id) {
		return JDResources.Load<Sprite>("Equip/" + GetEquipData(id).icon);
	}

	public Sprite GetEquipIconTransparent(EquipType type, int model) {
		return JDResources.Load<Sprite>("Equip/" + GetEquipData(type, model).icon2);
	}

	public Sprite GetEquipIconTransparentByid(int id) {
		return JDResources.Load<Sprite>("Equip/" + GetEquipData(id).icon2);
	}

	public Sprite GetEquipTypeIcon(EquipType type) {
		int id = 101;

		switch (type) {
		case EquipType.Cannon:
			id = 101;
			break;
		case EquipType.Missile:
			id = 201;
			break;
		case EquipType.Laser:
			id = 301;
			break;
		case EquipType.Plane:
			id = 401;
			break;
		case EquipType.Shield:
			id = 501;
			break;
		case EquipType.Hp:
			id = 601;
			break;
		}
			
		return GetEquipIcon(id);
	}

	public bool IsWeapon(EquipType type) {
		return (int)type < 5;
	}

	/// <summary>
	/// Copies the stat column matching the type: weapon types fill power and singleValue, Hp fills
	/// hp and singleValue, Shield fills shield, armor and anti_aircraft with singleValue 0, and any
	/// other type throws.
	/// </summary>
	public EquipAddValues GetEquipPower(cfg_equip equip) {
		var cfg = equip;
		var values = new EquipAddValues();
		values.type = cfg.equipType;

		switch (cfg.equipType) {
		case EquipType.Cannon:
			values.power = values.singleValue = cfg.cannon;
			break;
		case EquipType.Missile:
			values.power = values.singleValue = cfg.missile;
			break;
		case EquipType.Laser:
			values.power = values.singleValue = cfg.laser;
			break;
		case EquipType.Plane:
			values.power = values.singleValue = cfg.plane;
			break;
		case EquipType.Shield:
			values.singleValue = 0;
			values.shield = cfg.shield;
			values.armor = cfg.armor;
			values.anti_aircraft = cfg.anti_aircraft;
			break;
		case EquipType.Hp:
			values.hp = values.singleValue = cfg.hp;
			break;
		default:
			throw new System.Exception("Undefiend equip power, type=" + cfg.equipType);
		}

		return values;
	}

	public EquipAddValues GetEquipPower(EquipType type, int model) {
		var cfg = GetEquipData(type, model);

		return GetEquipPower(cfg);
	}

	/// <summary>
	/// 获取解锁装备槽的个数
	/// </summary>
	/// <returns>解锁的个数</returns>
	/// <param name="lv">指挥部等级</param>
	public int UnlockEquipSlotNum(int shipid, int lv) {
		List<int> unlockLevelDatas = Cfg.Ship.SlotUnlockData[shipid];

		// Returns the index of the first required level above lv, i.e. the number of leading
		// entries not above it. Example: levels [1,5,10] with lv 6 return 2; lv 10 passes all and
		// returns 3. An unknown shipid throws.
		for (int i = 0, count = unlockLevelDatas.Count; i< count; i++) {
			if (unlockLevelDatas[i] > lv) {
				return i;
			}
		}

		return unlockLevelDatas.Count;
	}

	public List<cfg_equip> GetEquipsByQua(int qua) {
		List<cfg_equip> datas = new List<cfg_equip>();

		for (int i = 0; i < Data.Count; i++) {
			cfg_equip cfg = Data[i];
			if (cfg.model == qua) {
				datas.Add(cfg);
			}
		}

		return datas;
	}

	/// <summary>
	/// A positive paperId is returned as is; otherwise the first needitem entry is written into
	/// cfg.paperId so later calls skip the parse. Empty needitem returns 0 and caches nothing; an
	/// unknown eid throws.
	/// </summary>
	public int GetPaper(int eid)
	{
		var cfg = GetEquipData(eid);
		if (cfg.paperId > 0)
		{
			return cfg.paperId;
		}

		if (string.IsNullOrEmpty(cfg.needitem))
		{
			return 0;
		}
		var items = GlobalUtils.ParseItem(cfg.needitem);
		cfg.paperId = items[0].id;
		return cfg.paperId;
	}

	public List<P_Item> GetPapersByQua(int qua)
	{
		List<P_Item> result = new List<P_Item>();
		List<cfg_equip> _dataList = GetEquipsByQua(qua);
		// List.Sort is not stable, so rows with equal type may come out in any order.
		_dataList.Sort(delegate (cfg_equip a, cfg_equip b)
		{
			return a.type.CompareTo(b.type);
		});
		for(int i = 0; i < _dataList.Count; i++)
		{
			int paperid = GetPaper(_dataList[i].id);
			if(paperid > 0)
			{
				// Rows without a paper are skipped; the bag count is cast to int.
				result.Add(new P_Item() { id = paperid, count = (int)Singleton<BagInfo>.Instance.GetItemCount(paperid) });
			}
		}
		return result;
	}
}

/// <summary>
/// 零件强化数据及相关操作(2020-2-27)
/// </summary>
public class DataEquipEnhance
{
	private Dictionary<int, cfg_equip_enhance> _data = new Dictionary<int, cfg_equip_enhance>();
	/// <summary>
	/// Same rows keyed by GetIdSectLvKey, for lookup by base id, tag and level.
	/// </summary>
	private Dictionary<int, cfg_equip_enhance> _idSectLv = new Dictionary<int, cfg_equip_enhance>();
	private Dictionary<int, cfg_enhance_tag> _tagData = new Dictionary<int, cfg_enhance_tag>();

	/// <summary>
	/// IsMaxLv compares a row's lv with this for equality.
	/// </summary>
	private const int MaxLv = 4;
	private Dictionary<int, List<int>> _sect;
	/// <summary>
	/// Base id to its distinct tags, built on first access by InnerInit.
	/// </summary>
	private Dictionary<int, List<int>> Sect
	{
		get
		{
			if (!_innerInit)
				InnerInit();
			return _sect;
		}
	}

	private Dictionary<int, cfg_equip_enhance> _unlockLv = new Dictionary<int, cfg_equip_enhance>();
	/// <summary>
	/// Base id to the first row met for that id while enumerating _data, also built lazily.
	/// </summary>
	private Dictionary<int, cfg_equip_enhance> UnlockLvDic
	{
		get
		{
			if (!_innerInit)
				InnerInit();
			return _unlockLv;
		}
	}

	/// <summary>
	/// Set once and never reset, so the lazy maps reflect whatever data Init held when they were
	/// first read.
	/// </summary>
	private bool _innerInit = false;

	public void Init(Dictionary<int, cfg_equip_enhance> data, Dictionary<int, cfg_enhance_tag> tagData)
	{
		_data = data;
		_tagData = tagData;

		_idSectLv = new Dictionary<int, cfg_equip_enhance>(data.Count);
		foreach (var cfg in _data.Values)
		{
			// A repeated composite key makes Add throw.
			int key = GetIdSectLvKey(cfg.id, cfg.tag, cfg.lv);
			_idSectLv.Add(key, cfg);
		}
	}

	/// <summary>
	/// lv + tag * 100 + id * 1000; example: id 301, tag 2, lv 3 give 301203. Keys stay distinct
	/// only while lv is below 100 and tag below 10.
	/// </summary>
	private int GetIdSectLvKey(int id, int tag, int lv)
	{
		return lv + tag * 100 + id * 1000;
	}

	/// <summary>
	/// One pass over _data collects each base id's distinct tags in enumeration order and keeps the
	/// first row seen per id.
	/// </summary>
	private void InnerInit()
	{
		_sect = new Dictionary<int, List<int>>(11);
		_unlockLv = new Dictionary<int, cfg_equip_enhance>(5);
		foreach (var cfg in _data.Values)
		{
			if (!_sect.ContainsKey(cfg.id))
				_sect[cfg.id] = new List<int>();
			if (!_sect[cfg.id].Contains(cfg.tag))
				_sect[cfg.id].Add(cfg.tag);
			if (!_unlockLv.ContainsKey(cfg.id))
				_unlockLv.Add(cfg.id, cfg);
		}
		_innerInit = true;
	}

	/// <summary>
	/// 获取基础信息.根据hid
	/// </summary>
	/// <param name="hid"></param>
	/// <returns></returns>
	public cfg_equip_enhance GetData(int hid)
	{
		cfg_equip_enhance cfg;
		_data.TryGetValue(hid, out cfg);

		// An unknown hid throws here, while IsEquipEnhanced and ContainsHid just return false.
		if (cfg == null)
			throw new Exception("find no hid =" + hid);

		return cfg;
	}

	public Dictionary<int, cfg_equip_enhance> GetUnlockDic()
	{
		// Returns the internal dictionary itself, so caller changes affect later lookups.
		return UnlockLvDic;
	}

	public List<int> GetSectsById(int eid)
	{
		List<int> list;
		// Reading Sect triggers the lazy build; an eid with no rows throws.
		Sect.TryGetValue(eid, out list);
		if (list == null)
			throw new Exception("find no sects eid =" + eid);

		return list;
	}

	/// <summary>
	/// 获取基础信息.根据eid,tag,lv .即基础装备id,标签id,等级
	/// </summary>
	/// <returns></returns>
	public cfg_equip_enhance GetDataByIdSectAndLv(int id, int sect, int lv = 1)
	{
		cfg_equip_enhance cfg;
		int key = GetIdSectLvKey(id, sect, lv);
		_idSectLv.TryGetValue(key, out cfg);

		if (cfg == null)
			throw new Exception("find no cfg_equip_enhance id =" + id + " sect=" + sect + " lv= " + lv);
		return cfg;
	}

	/// <summary>
	/// 根据hid获取下一级的基础信息
	/// </summary>
	/// <param name="hid"></param>
	/// <returns></returns>
	public cfg_equip_enhance GetNextLvDataByHid(int hid)
	{
		var cfg = GetData(hid);
		var id = cfg.next_hid;

		// A next_hid of -1 marks the last level and gives null; any other value must exist in
		// _data or GetData throws.
		if (id != -1)
		{
			return GetData(id);
		}

		return null;
	}

	/// <summary>
	/// 由零件强化id获取标签id.
	/// 若没有被强化,则标签为0
	/// </summary>
	/// <param name="hid"></param>
	/// <returns></returns>
	public int GetEquipSectIdByHid(int hid)
	{
		if (IsEquipEnhanced(hid))
			return GetData(hid).tag;

		return 0;
	}
	/// <summary>
	/// 根据零件强化id获取标签id当前的icon
	/// 若没有被强化,则标签为0
	/// </summary>
	/// <param name="hid"></param>
	/// <returns></returns>
	public Sprite GetEquipSectSpriteByHid(int hid)
	{
		int tag = GetEquipSectIdByHid(hid);
		string icon = "icon_390";
		// Tag 0 keeps the fallback icon name; a nonzero tag missing from _tagData throws.
		if (tag != 0)
			icon = GetTagData(tag).icon;
		return JDResources.Load<Sprite>("Sect/" + icon);
	}

	/// <summary>
	/// 通过基础Id获取强化星级
	/// </summary>
	/// <returns></returns>
	public int GetStarByHid(int hid)
	{
		// hid 0 means not enhanced and gives 0; any other hid must exist or GetData throws.
		if (hid == 0) return 0;
		var lv = GetData(hid).lv;
		return lv;
	}


	/// <summary>
	/// 获取特殊消耗,例如幸运
	/// </summary>
	/// <param name="hid"></param>
	/// <returns></returns>
	public P_Item SpecialCost(int hid)
	{
		// Returns the second parsed item of needs, or null when there are fewer than two.
		var items = GlobalUtils.ParseItem(GetData(hid).needs);
		if (items.Length < 2)
			return null;
		return items[1];
	}

	public bool IsMaxLv(int hid)
	{
		if (hid == 0)
			return false;
		return GetData(hid).lv == MaxLv;
	}

	public int GetMaxLv()
	{
		return MaxLv;
	}

	public cfg_enhance_tag GetTagData(int tag)
	{
		cfg_enhance_tag cfg;
		_tagData.TryGetValue(tag, out cfg);

		if (cfg == null)
			throw new Exception("find no tag =" + tag);
		return cfg;

	}

	public string GetTagNameByHid(int hid)
	{
		return GetTagName(GetData(hid).tag);
	}

	public string GetTagName(int tag)
	{
		return GetTagData(tag).name;
	}

	public bool IsEquipEnhanced(int equipHid)
	{
		if (equipHid == 0)
			return false;

		return _data.ContainsKey(equipHid);
	}

	public int GetEidUnlockLv(int eid)
	{
		// ulevel of the first row seen for eid by InnerInit; an eid with no rows throws
		// KeyNotFoundException.
		return UnlockLvDic[eid].ulevel;
	}

	public bool ContainsHid(int hid)
	{
		return _data.ContainsKey(hid);
	}

	/// <summary>
	/// 获取强化等级
	/// </summary>
	/// <returns>The enhance lv.</returns>
	/// <param name="hid">This hid.</param>
	public int GetEnhanceLv(int hid)
	{
		// Level comes from the last decimal digit of hid: hid 301202 gives 2 + 1 = 3; not enhanced
		// gives 0.
		if (IsEquipEnhanced(hid))
			return hid % 10 + 1;
		return 0;
	}

	/// <summary>
	/// 获取筛选type
	/// </summary>
	/// <returns>The type.</returns>
	/// <param name="hid">Identifier.</param>
	public int GetType(int hid)
	{
		// Takes an int, so it overloads rather than hides object.GetType(); an unknown hid throws.
		return GetData(hid).type;
	}

	/// <summary>
	/// 具有强化功能的装备id
	/// </summary>
	/// <returns><c>true</c>, if can enhance was equiped, <c>false</c> otherwise.</returns>
	/// <param name="eid">Eid.</param>
	public bool EquipCanEnhance(int eid)
	{
		return Sect.ContainsKey(eid);
	}

	/// <summary>
	/// hid1>hid2 返回1;hid1=hid2返回0;hid1<hid2返回-1
	/// 未强化返回0
	/// </summary>
	/// <returns>排序使用</returns>
	/// <param name="hid1">Hid1</param>
	/// <param name="hid2">Hid2.</param>
	public int Compare(int hid1, int hid2)
	{
		if (hid1 == hid2)
			return 0;

		var enhanced1 = IsEquipEnhanced(hid1);
		var enhanced2 = IsEquipEnhanced(hid2);

		if (enhanced1 && !enhanced2)
			return 1;

		if (enhanced2 && !enhanced1)
			return -1;

		if (!enhanced1 && !enhanced2)
			return 0;

		// Reached only when both are enhanced; rows of different type compare equal, otherwise
		// higher lv wins, e.g. lv 3 against lv 1 returns 1.
		var cfg1 = GetData(hid1);
		var cfg2 = GetData(hid2);

		if (cfg1.type != cfg2.type)//需要是同等级零件
			return 0;

		return cfg1.lv.CompareTo(cfg2.lv);//只需比较强化类型
	}
}
