/*
 * Singleton cache of the player's sandbox matrices: the full list, an id index (_dic), equipped
 * matrices by slot, and buff totals summed over the equipped attributes. Full reloads (Refresh,
 * RefreshOnPush, PutOnStationMatrix) replace the list, rebuild the indexes with RefreshMatrixData,
 * then recompute totals with RefreshMatrixBuff, in that order because the totals read
 * EquipedMatrix and the parsed Attr lists. Single-matrix replies go through
 * RefreshSingleMatrixData, which patches the existing list instance in place. Push 2627 triggers
 * RefreshOnPush. _matrixList and _dic start null, so most getters need a completed Refresh first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LitJson;

/// <summary>
/// 沙盒矩阵
/// </summary>
public class StationMatrixInfo : Singleton<StationMatrixInfo>
{
    /// <summary>
    /// Null until the first reply; replaced as a whole on full reloads.
    /// </summary>
    private List<P_StationMatrix> _matrixList; // 玩家沙盒阵列数据
    private Dictionary<int, P_StationMatrix> _dic; // id - data
    /// <summary>
    /// One shared scratch instance returned by GetCopyInfoByReformAttr and GetMatrixCopy; each call
    /// overwrites it, so a caller holding an earlier result sees it change.
    /// </summary>
    private P_StationMatrix _reformTemp;

    // 已装备沙盒阵列数据 - slotId - data
    public Dictionary<int, P_StationMatrix> EquipedMatrix { get; private set; } = new Dictionary<int, P_StationMatrix>();
    // 阵列属性数据 -- buffID - value
    private readonly Dictionary<int, int> _matrixAttr = new Dictionary<int, int>();

    /// <summary>
    /// Reused by GetSingleMatrixAttrStr and cleared on each call; the returned string is a new
    /// object.
    /// </summary>
    private StringBuilder _sb = new StringBuilder();

    public override void Begin()
    {
        EventCenter.Instance.AddPushListener(2627, (opcode, data) => { RefreshOnPush(null); });
    }

    #region 外部接口

    #region 获取信息Get
    public void Refresh(Action callback)
    {
        Rpc.Send<List<P_StationMatrix>>("getFissionSpaceMatrixInfo", null, (List<P_StationMatrix> data) =>
        {
            // Refresh clears isNew on every matrix, while RefreshOnPush and PutOnStationMatrix go
            // through HandleMatrixList, which flags ids not seen before.
            _matrixList = data;
            for (int i = 0; i < _matrixList.Count; i++)
            {
                _matrixList[i].isNew = false;
            }
            // Must precede RefreshMatrixBuff, which reads the rebuilt EquipedMatrix and the Attr
            // lists parsed here.
            RefreshMatrixData();
            RefreshMatrixBuff();
            EventCenter.Instance.FissionMatrixUpdate.Broadcast();
            if (callback != null)
            {
                callback();
            }
        });
    }

    public void RefreshOnPush(Action callback)
    {
        Rpc.Send<List<P_StationMatrix>>("getFissionSpaceMatrixInfo", null, (List<P_StationMatrix> data) =>
        {
            HandleMatrixList(data);
            RefreshMatrixData();
            RefreshMatrixBuff();
            EventCenter.Instance.FissionMatrixUpdate.Broadcast();
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// 获取列表阵列信息
    /// </summary>
    public List<P_StationMatrix> GetMatrixList()
    {
        return _matrixList;
    }

    /// <summary>
    /// 获取未装备的矩阵数组
    /// </summary>
    public List<P_StationMatrix> GetUnEquipMatrixList()
    {
        // Contains compares references, so only the instances held in EquipedMatrix are left out.
        List<P_StationMatrix> equiped = EquipedMatrix.Values.ToList();
        List<P_StationMatrix> result = new List<P_StationMatrix>();
        for (int i = 0; i < _matrixList.Count; i++)
        {
            P_StationMatrix m = _matrixList[i];
            if (!equiped.Contains(m))
            {
                result.Add(m);
            }
        }

        return result;
    }

    /// <summary>
    /// 根据槽位id拿取配置好的矩阵样式信息
    /// </summary>
    public P_StationMatrix GetMatrixBySlotId(int slotId, bool canBeNull = true)
    {
        // TryGetValue leaves matrix null for an empty slot; null is returned unless canBeNull is
        // false, which throws instead.
        EquipedMatrix.TryGetValue(slotId, out P_StationMatrix matrix);
        if (!canBeNull && matrix == null)
        {
            throw new Exception("find no P_StationMatrix on slotId=" + slotId);
        }

        return matrix;
    }

    public P_StationMatrix GetMatrixById(int id, bool canBeNull = false)
    {
        // Unlike the slot lookup, a missing id throws by default.
        _dic.TryGetValue(id, out P_StationMatrix matrix);
        if (!canBeNull && matrix == null)
        {
            throw new Exception("find no particle m id=" + id);
        }

        return matrix;
    }
    #endregion

    #region 数据操作
    public void AddMatrix(P_StationMatrix p, bool broadCast = true)
    {
        // AddMatrix does not touch EquipedMatrix or the buff totals. A duplicate id throws from
        // Dictionary.Add after p is already in the list.
        _matrixList.Add(p);
        _dic.Add(p.id, p);
        p.InitData();
        if (broadCast)
        {
            EventCenter.Instance.FissionMatrixUpdate.Broadcast();
        }
    }

    public void AddMatrixList(List<P_StationMatrix> pList, bool broadCast = true)
    {
        for (int i = 0; i < pList.Count; i++)
        {
            // Per-item broadcasts are suppressed so that at most one broadcast fires for the whole
            // batch.
            AddMatrix(pList[i], false);
        }

        if (broadCast)
        {
            EventCenter.Instance.FissionMatrixUpdate.Broadcast();
        }
    }

    public void AddMatrixList(string pList, bool broadCast = true)
    {
        // Parses a JSON array with LitJson and defers to the list overload.
        List<P_StationMatrix> matrixList = JsonMapper.ToObject<List<P_StationMatrix>>(pList);
        AddMatrixList(matrixList, broadCast);
    }

    /// <summary>
    /// 安装空间站矩阵
    /// </summary>
    public void PutOnStationMatrix(P_StationMatrix m, int slotId, Action callback = null)
    {
        P_StationMatrix oldMatrix = Singleton<StationMatrixInfo>.Instance.GetMatrixBySlotId(slotId, true);

        // The reply is the whole matrix list, so HandleMatrixList keeps the isNew flags of ids
        // already known.
        Rpc.Send<List<P_StationMatrix>>("putOnFissionSpaceMatrix", Json.ToJsonString(m.id, slotId), (List<P_StationMatrix> data) =>
        {
            HandleMatrixList(data);
            RefreshMatrixData();
            RefreshMatrixBuff();
            EventCenter.Instance.FissionMatrixUpdate.Broadcast();
            // When m carries a device-enhance attribute, the station shop info is fetched again.
            if (IsDeviceEnhance(m))
            {
                Singleton<FissionSpaceStationInfo>.Instance.GetShopInfo();
            }
            if (callback != null)
            {
                callback();
            }
        });
    }

    public bool IsDeviceEnhance(P_StationMatrix matrix)
    {
        for (int i = 0; i < matrix.Attr.Count; i++)
        {
            if (Cfg.FissionMatrix.IsDeviceEnhance(matrix.Attr[i]))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 卸下空间站矩阵
    /// </summary>
    public void TakeOffStationMatrix(P_StationMatrix m, Action callback = null)
    {
        // The reply is only the changed matrix; with slot_index 0 it is dropped from EquipedMatrix
        // before the totals are recomputed.
        Rpc.Send<P_StationMatrix>("takeOffFissionSpaceMatrix", Json.ToJsonString(m.id), (P_StationMatrix data) =>
        {
            RefreshSingleMatrixData(data);
            RefreshMatrixBuff();
            EventCenter.Instance.FissionMatrixUpdate.Broadcast();
            if (IsDeviceEnhance(m))
            {
                Singleton<FissionSpaceStationInfo>.Instance.GetShopInfo();
            }
            if (callback != null)
            {
                callback();
            }
        });
    }

    public void ReformParticleMatrix(P_StationMatrix p, Action callback = null)
    {
        // The reply's cost_item is handed to Uinfo.AddItem, and its info replaces the fields of
        // the matching list entry.
        Rpc.SendWithTouchBlocking<P_ReformStationMatrix>("alterFissionSpaceMatrix", Json.ToJsonString(p.id), (P_ReformStationMatrix data) =>
        {
            Uinfo.Instance.AddItem(data.cost_item, false, false);
            RefreshSingleMatrixData(data.info);
            RefreshMatrixBuff();
            EventCenter.Instance.FissionMatrixUpdate.Broadcast();
            if (callback != null)
            {
                callback();
            }
        });
    }

    public void SaveMatrixReform(P_StationMatrix p, int save, Action callback = null)
    {
        // When save > 0, both p and the reply are checked for device enhancement. The check on p
        // runs before RefreshSingleMatrixData, so if p is the list instance it still holds its
        // pre-save attributes.
        Rpc.Send<P_StationMatrix>("saveFissionSpaceMatrixAlter", Json.ToJsonString(p.id, save), (P_StationMatrix data) =>
        {
            data.InitData();
            if (save > 0)
            {
                if (IsDeviceEnhance(p) || IsDeviceEnhance(data))
                {
                    Singleton<FissionSpaceStationInfo>.Instance.GetShopInfo();
                }
            }
            RefreshSingleMatrixData(data);
            RefreshMatrixBuff();
            EventCenter.Instance.FissionMatrixUpdate.Broadcast();
            if (callback != null)
            {
                callback();
            }
        });
    }
    
    public void PerpetuateMatrix(P_StationMatrix p, Action callback = null)
    {
        // Only the matrix's fields change here, so RefreshMatrixBuff is not called, but the update
        // is still broadcast and a confirm dialog is shown.
        Rpc.Send<P_PerpetuateStationMatrix>("holdFissionSpaceMatrix", Json.ToJsonString(p.id), (P_PerpetuateStationMatrix data) =>
        {
            Uinfo.Instance.AddItem(data.cost_item, false, false);
            RefreshSingleMatrixData(data.info);
            EventCenter.Instance.FissionMatrixUpdate.Broadcast();
            DialogManager.Show<_D_ParticleMPerpetuateConfirm>().OnShow();
            if (callback != null)
            {
                callback();
            }
        });
    }
    #endregion


    #region 属性处理


    private void RefreshMatrixData()
    {
        if (_dic == null)
        {
            // Created lazily on the first rebuild and cleared and refilled after that.
            _dic = new Dictionary<int, P_StationMatrix>(_matrixList.Count);
        }
        _dic.Clear();
        EquipedMatrix.Clear();
        for (int i = 0, length = _matrixList.Count; i < length; i++)
        {
            P_StationMatrix m = _matrixList[i];
            m.InitData();
            // slot_index > 0 means equipped; two matrices reporting the same slot make
            // Dictionary.Add throw.
            if (m.slot_index > 0)
            {
                EquipedMatrix.Add(m.slot_index, m);
            }
            // Duplicate ids in the server list throw here rather than overwrite.
            if (_dic.ContainsKey(m.id))
            {
                throw new Exception("_particle matrix have same id = "+ m.id);
            }
            _dic.Add(m.id, m);
        }
    }

    private void RefreshMatrixBuff()
    {
        _matrixAttr.Clear();
        foreach (P_StationMatrix m in EquipedMatrix.Values)
        {
            for (int i = 0; i < m.Attr.Count; i++)
            {
                int attrId = m.Attr[i];
                cfg_fission_matrix_stat fissionMatrix = Cfg.FissionMatrix.GetData(attrId);
                Dictionary<int, int> dic = fissionMatrix.DicBuff;
                foreach (KeyValuePair<int, int> pair in dic)
                {
                    // Values for the same buff id add up, e.g. two equipped attributes granting
                    // buff 5 +200 and +300 give 500.
                    if (!_matrixAttr.ContainsKey(pair.Key))
                    {
                        _matrixAttr.Add(pair.Key, pair.Value);
                    }
                    else
                    {
                        _matrixAttr[pair.Key] += pair.Value;
                    }
                }
            }
        }
        EventCenter.Instance.FissionMatrixAttrChange.Broadcast();
    }

    /// <summary>
    /// 通过矩阵属性获取buff加成，倍率型的数值为原值/10000
    /// </summary>
    public float GetStationMatrixBuffAddValue(int buffId)
    {
        float f = 0;
        if (_matrixAttr.ContainsKey(buffId))
        {
            // Percent-type buffs are divided by 10000, e.g. a total of 1500 gives 0.15; other
            // buffs are returned unchanged. An absent buff gives 0.
            f += _matrixAttr[buffId] / (CommanderConst.IsValuePercent(buffId) ? 10000f : 1f);
        }
        return f;
    }

    /// <summary>
    /// 通过矩阵属性获取buff加成，返回原始数值
    /// </summary>
    public int GetStationMatrixBuffAddValue2(int buffId)
    {
        int r = 0;
        if (_matrixAttr.ContainsKey(buffId))
        {
            r += _matrixAttr[buffId];
        }
        return r;
    }

    /// <summary>
    /// Finds the list entry by id and copies the reply into it, keeping the same instance. Returns
    /// null when the id is not in the list.
    /// </summary>
    private P_StationMatrix RefreshSingleMatrixData(P_StationMatrix data)
    {
        for (int i = 0, length = _matrixList.Count; i < length; i++)
        {
            P_StationMatrix m = _matrixList[i];
            if (m.id == data.id)
            {
                UpdateStationMatrix(m, data);
                // A newly equipped matrix is added only if the slot is free; if another matrix
                // already holds that slot, the map keeps the other one.
                if (m.slot_index > 0 && !EquipedMatrix.ContainsKey(m.slot_index))
                {
                    EquipedMatrix.Add(m.slot_index, m);
                }
                else if (m.slot_index == 0 && EquipedMatrix.ContainsValue(m))
                {
                    // Removing inside the foreach is followed at once by return, so the
                    // enumeration never continues after the change; this path skips the _dic check
                    // below.
                    foreach (KeyValuePair<int, P_StationMatrix> pair in EquipedMatrix)
                    {
                        if (pair.Value.Equals(m))
                        {
                            EquipedMatrix.Remove(pair.Key);
                            return m;
                        }
                    }
                }
                // Re-adds the entry to the id index if it is missing.
                if (!_dic.ContainsKey(m.id))
                {
                    _dic.Add(m.id, m);
                }
                return m;
            }
        }
        return null;
    }

    public P_StationMatrix GetCopyInfoByReformAttr(P_StationMatrix old, P_StationMatrix newInfo)
    {
        if (_reformTemp == null)
        {
            _reformTemp = new P_StationMatrix();
        }
        // Copies old, then shows the reformed attributes by parsing newInfo.temp_attr as attr. If
        // that temp_attr is empty, InitData throws.
        UpdateStationMatrix(_reformTemp, old);
        _reformTemp.attr = newInfo.temp_attr;
        _reformTemp.InitData();

        return _reformTemp;
    }

    public P_StationMatrix GetMatrixCopy(P_StationMatrix old)
    {
        if (_reformTemp == null)
        {
            _reformTemp = new P_StationMatrix();
        }
        UpdateStationMatrix(_reformTemp, old);

        return _reformTemp;
    }

    /// <summary>
    /// Copies every field except isNew and parses the attribute lists again.
    /// </summary>
    private void UpdateStationMatrix(P_StationMatrix p, P_StationMatrix data)
    {
        p.id = data.id;
        p.slot_index = data.slot_index;
        p.itemid = data.itemid;
        p.attr = data.attr;
        p.temp_attr = data.temp_attr;
        p.ts = data.ts;
        p.InitData();
    }

    /// <summary>
    /// CD节点的升级接口
    /// </summary>
    public int GetEnhanceId(int id)
    {
        // Returns the upgraded device id when any equipped attribute has an upgrade entry whose
        // oldDeviceId equals id; the first match wins, and with no match id comes back unchanged.
        Dictionary<int, FissionDeviceUpgrade> dic = Cfg.FissionMatrix.DicDeviceUpgrade;
        List<P_StationMatrix> matrixLst = EquipedMatrix.Values.ToList();
        for (int i = 0; i < matrixLst.Count; i++)
        {
            List<int> buffs = matrixLst[i].Attr;
            for (int j = 0; j < buffs.Count; j++)
            {
                int buff = buffs[j];
                if (dic.ContainsKey(buff))
                {
                    FissionDeviceUpgrade devUp = dic[buff];
                    if (id == devUp.oldDeviceId)
                    {
                        return devUp.newDeviceId;
                    }
                }
            }
        }

        return id;
    }

    /// <summary>
    /// CD节点降级接口
    /// </summary>
    public int GetUnEnhanceId(int id)
    {
        // Reverse lookup over all upgrade entries, equipped or not; the first entry whose
        // newDeviceId matches gives its oldDeviceId.
        List<FissionDeviceUpgrade> dicDev = Cfg.FissionMatrix.DicDeviceUpgrade.Values.ToList();
        for (int i = 0; i < dicDev.Count; i++)
        {
            FissionDeviceUpgrade dev = dicDev[i];
            if (id == dev.newDeviceId)
            {
                return dev.oldDeviceId;
            }
        }
        return id;
    }

    /// <summary>
    /// True only when an equipped attribute's upgrade entry produces enhanceId.
    /// </summary>
    public bool CanEnhanceDeviceExist(int enhanceId)
    {
        Dictionary<int, FissionDeviceUpgrade> dic = Cfg.FissionMatrix.DicDeviceUpgrade;
        List<P_StationMatrix> matrixLst = EquipedMatrix.Values.ToList();
        for (int i = 0; i < matrixLst.Count; i++)
        {
            List<int> buffs = matrixLst[i].Attr;
            for (int j = 0; j < buffs.Count; j++)
            {
                int buff = buffs[j];
                if (dic.ContainsKey(buff))
                {
                    FissionDeviceUpgrade devUp = dic[buff];
                    if (enhanceId == devUp.newDeviceId)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    #endregion

    public int GetUnlockMatrixSlotCount()
    {
        // The unlocked slot count comes from config, based on the station shop level.
        int stageLv = Singleton<FissionSpaceStationInfo>.Instance.FissionStationInfo.shop_info.shop_level;
        return Cfg.FissionShop.GetUnlockMatrixSlotCount(stageLv);
    }

    //槽位是否解锁
    public bool IsMatrixSlotUnlock(int slotId)
    {
        // Every slotId up to the count is unlocked, e.g. with 3 unlocked slots, ids 1 to 3 pass
        // and 4 fails.
        return slotId <= GetUnlockMatrixSlotCount();
    }

    public string GetSingleMatrixAttrStr(List<int> attrs)
    {
        _sb.Length = 0;
        for (int i = 0; i < attrs.Count; i++)
        {
            int buffId = attrs[i];
            // One description line per attribute; the last line also ends with '\n'.
            _sb.Append(Cfg.FissionMatrix.GetDesc(buffId, 1));
            _sb.Append('\n');
        }

        return _sb.ToString();
    }

    private void HandleMatrixList(List<P_StationMatrix> data)
    {
        // newSet collects the ids of matrices already seen and not flagged new.
        var newSet = new HashSet<int>();
        for (int i = 0; i < _matrixList.Count; i++)
        {
            P_StationMatrix m = _matrixList[i];
            if (!m.isNew)
            {
                newSet.Add(m.id);
            }
        }

        _matrixList = data;
        for (int i = 0; i < _matrixList.Count; i++)
        {
            P_StationMatrix p = _matrixList[i];
            //曾经没出现过 认为是新的
            p.isNew = !newSet.Contains(p.id);
        }
    }

    #endregion
}
