/*
 * Keeps the client-side copy of the player's particle matrix modules and the server calls that
 * change them. Refresh fetches the full list. It parses each module's attribute strings through
 * P_ParticleM.InitData and rebuilds two indexes: one by module id and one by the ship a module is
 * fitted to. The lookups rely on those indexes, so Refresh has to have completed first. Each
 * server call changes local state only inside its reply callback, then recomputes the summed buff
 * table from the fitted modules and broadcasts an event. The description and icon helpers turn a
 * module's parsed attribute ids into display text and sprites from the attribute config.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/*************************
 * 粒子矩阵数据类
 ************************/
public class ParticleMInfo : Singleton<ParticleMInfo>
{
    /// <summary>
    /// Every module the player owns, in server order. Refresh replaces it as a whole and
    /// AddParticleM appends to it.
    /// </summary>
    private List<P_ParticleM> _particleMList;
    /// <summary>
    /// Maps module id to module. It is used for id lookups, to reject duplicate ids, and to tell
    /// which ids in a refreshed list were not held before.
    /// </summary>
    private Dictionary<int, P_ParticleM> _dic;
    /// <summary>
    /// Maps ship id to the module fitted on it. Only modules with a non-zero ship_id are stored, so
    /// a ship carries at most one module here and an unfitted module has no entry.
    /// </summary>
    private Dictionary<int, P_ParticleM> _shipParticleM;
    const int UnlockParMShipLv = 80;
    /// <summary>
    /// Reloads every module from the server. Inside the reply, ids missing from the previous index
    /// are marked new, but only when an index already exists, so the first load marks nothing. The
    /// indexes are then cleared and rebuilt, the buff table is recomputed, and the callback runs
    /// last.
    /// </summary>
    public void Refresh(Action callback = null)
    {
        Rpc.Send<List<P_ParticleM>>("getParticleMatrixList", null, data =>
        {
            if (_dic != null)
            {
                data.ForEach(p => 
                {
                    if (!_dic.ContainsKey(p.id))
                        _newParticleM.Add(p.id);
                });
            }          
            _particleMList = data;
            if (_dic == null)
                _dic = new Dictionary<int, P_ParticleM>(_particleMList.Count);
            if (_shipParticleM == null)
                _shipParticleM = new Dictionary<int, P_ParticleM>(_particleMList.Count);
            _dic.Clear();
            _shipParticleM.Clear();      
            for (int i = 0, imax = _particleMList.Count; i < imax; ++i)
            {
                var p = _particleMList[i];
                // Parsing runs before indexing, so the attribute lists exist when
                // RefreshParticleMBuff reads them below.
                p.InitData();
                if (_dic.ContainsKey(p.id))
                {
                    throw new Exception("_particle matrix have same id = " + p.id);
                }
                _dic.Add(p.id, p);

                // Only non-zero ship ids are ever added, so unfitted modules never match here. Two
                // modules reporting the same ship make the refresh throw partway through the loop.
                if (_shipParticleM.ContainsKey(p.ship_id))
                {
                    throw new Exception("_particle matrix equip same ship ship_id = " + p.ship_id);
                }

                //equipment on ship
                if (p.ship_id != 0)
                {
                    _shipParticleM.Add(p.ship_id, p);
                }
            }
            // This must run after the ship index is complete, because the buff table is built only
            // from fitted modules.
            RefreshParticleMBuff();
            EventCenter.Instance.ParticleMRefresh.Broadcast();

            if (callback != null)
            {
                callback();
            }
        });
    }

    public void AddPushListener()
    {
        EventCenter.Instance.AddPushListener((int)PushOpcode.EmpClearParticleM, (code, data) =>
        {
            ClearParticleM();
        });
        EventCenter.Instance.AddPushListener((int)PushOpcode.AddParticleM, (code, data) =>
        {
            AddParticleMList(data);
        });
        EventCenter.Instance.ShipTakeDownAllParts.AddListener(() =>
        {
            Refresh(null);
        });
    }
    /// <summary>
    /// Reloads both this module list and the shipyard data in response to the clear push.
    /// </summary>
    private void ClearParticleM()
    {
        Refresh(null);
        Singleton<ShipYardInfo>.Instance.Refresh();
    }
    public List<P_ParticleM> GetParticleList()
    {
        return _particleMList;
    }
    /// <summary>
    /// Scratch module shared by GetReformTempInfoByAttr and GetOldTemp. Both return this same
    /// object, so a later call to either overwrites what an earlier call returned.
    /// </summary>
    P_ParticleM _reformTemp;
    /// <summary>
    /// 根据船的主键取得P_ParticleM 
    /// </summary>
    /// <param name="shipId">船的Id</param>
    /// <returns></returns>
    public P_ParticleM GetParticleMByShipId(int shipId,bool canBeNull=false)
    {
        // TryGetValue leaves p null for a ship with nothing fitted. With canBeNull false, that
        // case throws instead of returning null.
        _shipParticleM.TryGetValue(shipId, out var p);
        if (!canBeNull && p == null)
        {
            throw new System.Exception("find no P_ParticleM on shipId_id="+shipId);
        }
        return p;
    }

    public bool ShipEquipParticleM(int shipId)
    {
        return GetParticleMByShipId(shipId,true) != null;
    }

    /// <summary>
    /// 根据id取得P_ParticleM
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public P_ParticleM GetParticleMById(int id,bool canBeNull=false)
    {
        _dic.TryGetValue(id, out var p);
        if (!canBeNull && p == null)
        {
            throw new Exception("find no particle m id=" + id);
        }
        return p;
    }

    /// <summary>
    /// 新增粒子矩阵
    /// </summary>
    /// <param name="p"></param>
    public void AddParticleM(P_ParticleM p, bool broadCast = true)
    {
        // Only the list and the id index are updated, not the ship index. A repeated id makes
        // _dic.Add throw with the module already appended to the list. The module is marked new,
        // then its attribute strings are parsed.
        _particleMList.Add(p);
        _dic.Add(p.id, p);
        _newParticleM.Add(p.id);
        p.InitData();
        if (broadCast)
            EventCenter.Instance.ParticleMEquiped.Broadcast();
    }

    /// <summary>
    /// 新增多个粒子矩阵
    /// </summary>
    /// <param name="pList"></param>
    public void AddParticleMList(List<P_ParticleM> pList, bool broadCast = true)
    {
        // Each module is added without its own broadcast, so when broadCast is true listeners hear
        // one ParticleMEquiped event for the whole batch.
        for (int i = 0; i < pList.Count; i++)
        {
            AddParticleM(pList[i], false);
        }
        if (broadCast)
            EventCenter.Instance.ParticleMEquiped.Broadcast();
    }

    /// <summary>
    /// 新增多个粒子矩阵
    /// </summary>
    /// <param name="pList"></param>
    public void AddParticleMList(List<P_get_items_detail> pList)
    {
        // Item details without particle matrix info are skipped. The event is broadcast once after
        // the loop, even if nothing was added.
        if (pList == null)
        {
            return;
        }
        for (int i = 0; i < pList.Count; i++)
        {
            var matrix = pList[i].particle_matrix_info;
            if (matrix != null)
            {
                AddParticleMList(matrix,false);
            }
        }
        EventCenter.Instance.ParticleMEquiped.Broadcast();
    }

    public void AddParticleMList(string pList)
    {
        // Parses the JSON array from the push with LitJson and adds it through the
        // List<P_ParticleM> overload, which broadcasts by default.
        List<P_ParticleM> particleMList = LitJson.JsonMapper.ToObject<List<P_ParticleM>>(pList);
        AddParticleMList(particleMList);
    }

    /// <summary>
    /// 安装粒子矩阵到船和脱下矩阵
    /// </summary>
    /// <param name="p"></param>
    /// <param name="shipId"></param>
    public void PutOnParticleM(P_ParticleM p, int shipId, Action callback = null)
    {
        // The module currently on the target ship is looked up before sending, so the reply can
        // unfit it.
        var oriP = GetParticleMByShipId(shipId, true);
        Rpc.Send<P_ShipAndParticleM>("putParticleMatrixOnShip", Json.ToJsonString(p.id, shipId), (data) =>
        {
            //data是 P_Ship的ship_info 和P_ParticleM的particle_matrix_info
            //需要同步保存到PlayerInfo里， 亦可retrun船的最新数据P_Ship给飞机和船类
            if (data.ship_info != null)
            {
                Singleton<ShipYardInfo>.Instance.CheckSingleShipAttrChange(data.ship_info);
                EventCenter.Instance.ShipAttributeChanged.Broadcast();
            }  
            // Swapping works in two steps. The previous module loses its ship and frees the ship
            // entry, and if p was fitted elsewhere its old entry is freed too. Both removals must
            // precede the Add below, which throws if shipId is still mapped. Example: p on ship 5
            // moved to ship 9, which holds q, leaves q.ship_id at 0, no entry for 5, and 9 mapped
            // to p.
            if (oriP != null)
            {
                _shipParticleM.Remove(shipId);
                oriP.ship_id = 0;
            }
            if (p.ship_id != 0)
                _shipParticleM.Remove(p.ship_id);
            p.ship_id = shipId;
            _shipParticleM.Add(shipId, p);
            RefreshParticleMBuff();
            EventCenter.Instance.ParticleMEquiped.Broadcast();

            if (callback != null)
            {
                callback();
            }
        });
    }
    /// <summary>
    /// 脱下船的粒子矩阵
    /// </summary>
    /// <param name="p"></param>
    public void TakeOfParticleM(P_ParticleM p, Action callback = null)
    {
        // The ship id is read before sending because the reply sets p.ship_id to 0 and still needs
        // the old id to drop the ship entry.
        int shipId = p.ship_id;
        Rpc.Send<P_ShipAndParticleM>("takeOffParticleMatrixFromShip", Json.ToJsonString(p.id), (data) =>
        {
            if (data.ship_info != null)
            {
                Singleton<ShipYardInfo>.Instance.CheckSingleShipAttrChange(data.ship_info);
                EventCenter.Instance.ShipAttributeChanged.Broadcast();
            }
            _shipParticleM.Remove(shipId);
            p.ship_id = 0;
            RefreshParticleMBuff();
            EventCenter.Instance.ParticleMEquiped.Broadcast();

            if (callback != null)
            {
                callback();
            }
        });
    }
    /// <summary>
    /// 重整粒子矩阵的(铁匠铺上的洗粒子)
    /// </summary>
    /// <param name="p"></param>
    /// <param name="callback"></param>
    public void ReformParticleMatrix(P_ParticleM p, Action<P_ReformPar> callback = null)
    {
        //增加返回值， 显示洗到的属性
        //并且消耗道具
        Rpc.Send<P_ReformPar>("refreshParticleMatrix", Json.ToJsonString(p.id), (data) =>
        {
            // Only the cost is applied here. The rolled attributes go to the callback, and the
            // local module is left unchanged until CheckRefreshParticleMatrix applies the server's
            // result.
            Uinfo.Instance.AddItem(data.cost_item);
            if (callback != null)
            {
                callback(data);
            }
        });
    }

    /// <summary>
    /// 确认整形，服务器将临时保存的temp_info刷新到库存p里
    /// </summary>
    /// <param name="p"></param>
    /// <param name="confirm"></param>
    /// <param name="callback"></param>
    public void CheckRefreshParticleMatrix(P_ParticleM p,int confirm,Action callback=null)
    {
        //返回影响的船的属性数据和 整形好的粒子矩阵数据
        Rpc.Send<P_ConfirmPar>("checkRefreshParticleMatrix", Json.ToJsonString(p.id,confirm), (data) =>
        {
            //data是 P_Ship的ship_info 和P_ParticleM的particle_matrix_info
            //需要同步保存到PlayerInfo里， 亦可retrun船的最新数据P_Ship给飞机和船类
            if (data.ship_info != null)
            {
                Singleton<ShipYardInfo>.Instance.CheckSingleShipAttrChange(data.ship_info);
                EventCenter.Instance.ShipAttributeChanged.Broadcast();
            }
            if (data.particle_matrix_info != null)
            {
                // The module is overwritten in place, so every holder of p sees the confirmed
                // attributes. The buff table is recomputed because p may be fitted to a ship.
                UpdateParticleM(p, data.particle_matrix_info,true);
                RefreshParticleMBuff();
                EventCenter.Instance.ParticleMAttrChange.Broadcast(p);
            }
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Builds a preview by copying old into the shared scratch module, then replacing its attribute
    /// string with the rolled one from the reform reply and reparsing. old itself is not modified.
    /// </summary>
    public P_ParticleM GetReformTempInfoByAttr(P_ParticleM old,P_ReformPar newInfo)
    {
        if (_reformTemp == null)
        {
            _reformTemp = new P_ParticleM();     
        }
        UpdateParticleM(_reformTemp, old,false);
        _reformTemp.attr = newInfo.temp_info.new_attr;
        _reformTemp.InitData();                 
        return _reformTemp;
    }
    public P_ParticleM GetOldTemp(P_ParticleM old)
    {
        if (_reformTemp == null)
        {
            _reformTemp = new P_ParticleM();
        }
        UpdateParticleM(_reformTemp, old);
        return _reformTemp;
    }

    /// <summary>
    /// Copies each listed server field from data into p and reparses p's attribute strings.
    /// InitData clears and refills p's own Attr and LockAttr, so p never shares parsed lists with
    /// data.
    /// </summary>
    void UpdateParticleM(P_ParticleM p,P_ParticleM data, bool init=true)
    {
        p.id = data.id;
        p.itemid = data.itemid;
        p.attr = data.attr;
        p.lock_attr = data.lock_attr;
        p.upgrade = data.upgrade;
        p.ts = data.ts;
        p.ship_id = data.ship_id;
        p.shield = data.shield;
        p.InitData();
    }

    /// <summary>
    /// 粒子矩阵添加永久属性，失效整形确认
    /// </summary>
    /// <param name="p"></param>
    /// <param name="callback"></param>
    public void PerpetuateParticleM(P_ParticleM p,Action callback=null)
    {
        //更新粒子矩阵属性
        Rpc.Send<P_ShipAndParticleM>("setParticleMatrixNoLimit",Json.ToJsonString(p.id), (data) =>
        {
            //消耗

            Uinfo.Instance.AddItem(data.cost_item);

            // The server's copy replaces the module's fields. The buff table is then recomputed
            // and listeners are told which module changed.
            UpdateParticleM(p, data.particle_matrix_info);
            RefreshParticleMBuff();
            EventCenter.Instance.ParticleMAttrChange.Broadcast(p);

            if (callback != null)
            {
                callback();
            }
         });
    }

    /// <summary>
    /// 增幅粒子矩阵属性
    /// </summary>
    /// <param name="p"></param>
    /// <param name="callback"></param>
    public void UpgradeParticleMQua(P_ParticleM p, Action callback=null)
    {
        Rpc.Send<P_ShipAndParticleM>("upgradeParticleMatrix", Json.ToJsonString(p.id), (data) =>
        {
            // Costs are applied first, then any changed ship stats. Next the module is overwritten
            // in place and the buff table rebuilt, all before the attribute-change event fires.
            Uinfo.Instance.AddItem(data.cost_item);    
            if (data.ship_info != null)
            {
                Singleton<ShipYardInfo>.Instance.CheckSingleShipAttrChange(data.ship_info);
                EventCenter.Instance.ShipAttributeChanged.Broadcast();
            }
            //重置旧矩阵数据
            UpdateParticleM(p, data.particle_matrix_info);
            RefreshParticleMBuff();

            EventCenter.Instance.ParticleMAttrChange.Broadcast(p);
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// 检测是否有永恒矩阵过期了
    /// </summary>
    public void CheckExceed()
    {
        // Any non-permanent module whose ts is at or before server time throws; permanent ones
        // with ts 0 are skipped.
        for (int i=_particleMList.Count-1;i>=0;i--)
        {
            P_ParticleM p = _particleMList[i];
            if (!p.IsPermanent() && p.ts <= TimeManager.ServerTimestamp)
                throw new Exception("particle M exceed id =" + p.id);
        }       
    }

    public int GetParMUnlockShipLv()
    {
        return UnlockParMShipLv;
    }

    public bool IsParticleMUnlocked()
    {
        return true;
    }

    public int GetQuaMById(int itemId)
    {
        return Cfg.Item.GetItemQua(itemId);
    }

    public Sprite GetIconMById(int itemId, int id)
    {
        // A missing module is allowed here. GetIcon then falls back to main attribute 0 with the
        // item's quality.
        var par = GetParticleMById(id, true);
        return GetIcon(itemId, par);
    }

    public Sprite GetIcon(int itemId, P_ParticleM p)
    {
        int qua = GetQuaMById(itemId);
        return Cfg.ParticleMAttr.GetIcon(p == null ? 0 : p.MainAttrId, qua);
    }

    public string GetDescMById(int id)
    {
        return null;
    }

    public string GetViceAttrDesc(int id, bool showLocked = false)
    {
        P_ParticleM p = GetParticleMById(id);
        return GetViceAttrDesc(p,showLocked);
    }
    public string GetViceAttrDesc(P_ParticleM p, bool showLocked = false)
    {
        // Each call resets the shared builder. Each non-zero attribute id becomes one line, with
        // lines joined by newlines. Example: Attr [12,0,7] gives two lines, for 12 and 7.
        _sb.Length = 0;
        var list = p.Attr;
        for (int i = 0; i < list.Count; i++)
        {
            int attrId = list[i];
            if (attrId != 0)
            {
                if (_sb.Length != 0)
                {
                    _sb.Append('\n');
                }

                if (showLocked)
                    _sb.Append(GetAttrDesc(p, attrId));
                else
                    _sb.Append(GetAttrDesc(p, attrId));
            }
        }
        return GlobalUtils.SolveLine(_sb.ToString());
    }

    public string GetMainAttrDesc(int id)
    {
        var p = GetParticleMById(id);
        return GetMainAttrDesc(p);
    }

    public string GetAttrAllDesc(int id)
    {
        var p = GetParticleMById(id);
        return GetAttrAllDesc(p);
    }
    public string GetAttrAllDesc(P_ParticleM p) 
    {
        // Unlike GetViceAttrDesc, an id of 0 is also described, as the main attribute through
        // GetAttrDesc. Each non-zero id gets a newline before it, including the first. Example:
        // [0,12] gives the main-attribute text, a newline, then the text for 12.
        _sb.Length = 0;
        var list = p.Attr;
        for (int i = 0; i < list.Count; i++)
        {
            int attrId = list[i];
            if (attrId != 0)
            {
                _sb.Append('\n');
            }
            _sb.Append(GetAttrDesc(p, attrId));
        }
        return GlobalUtils.SolveLine(_sb.ToString());
    }
    public bool IsParticleMNew(int id)
    {
        return _newParticleM.Contains(id);
    }
    public void SetParticleOld(int id)
    {
        _newParticleM.Remove(id);
    }
    public void SetNoneNew()
    {
        _newParticleM.Clear();
    }

    public string GetParticleName(int itemId, int id)
    {
        var par = GetParticleMById(id, true);
        return GetParticleName(itemId,par);
    }

    /// <summary>
    /// Without a module, the item config name is used. Otherwise the name comes from the module's
    /// main attribute.
    /// </summary>
    public string GetParticleName(int itemId,P_ParticleM p)
    {
        if (p == null)
        {
            return Cfg.Item.GetItemName(itemId);
        }
        return Cfg.ParticleMAttr.GetParticleMNameByMainAttr(p.MainAttrId);
    }

    public Sprite GetTransparentIcon(int id)
    {
        var p = GetParticleMById(id);
        return Cfg.ParticleMAttr.GetTransparentIcon(p.MainAttrId);
    }
    public Sprite GetTransparentIcon(P_ParticleM p)
    {
        return Cfg.ParticleMAttr.GetTransparentIcon(p.MainAttrId);
    }
    public Sprite GetBtnSprite(PMReform state, bool choose)
    {
        // Each reform state maps to a selected and an unselected sprite. Any other state throws.
        switch (state)
        {
            case PMReform.Upgrade:
                if (choose)
                    return JDResources.Load<Sprite>("Button/btn_548");
                else
                    return JDResources.Load<Sprite>("Button/btn_549");               
            case PMReform.Reform:
                if (choose)
                    return JDResources.Load<Sprite>("Button/btn_550");
                else
                    return JDResources.Load<Sprite>("Button/btn_551");
                    
            case PMReform.Perpetuate:
                if (choose)
                    return JDResources.Load<Sprite>("Button/btn_552");
                else
                    return JDResources.Load<Sprite>("Button/btn_553");
            default:
                throw new System.Exception("find no PMEvolution state");
        }
    }

    string GetMainAttrDesc(P_ParticleM p)
    {
        // This reads the config entry of the module's main attribute.
        var mainAttr = Cfg.ParticleMAttr.GetData(p.MainAttrId);
        return Lang.Get("<Color=#00ffccff>[{0}]</Color> <Color=#ffff66ff>{1}</Color>", mainAttr.name, mainAttr.desc);
    }

    /// <summary>
    /// valueColor是 string  格式为#FF6347FF
    /// </summary>
    /// <param name="p"></param>
    /// <param name="attrId"></param>
    /// <returns></returns>
    public string GetAttrDesc(P_ParticleM p, int attrId, string color=null)
    {
        // An id of 0 is answered with the main attribute description. Other ids are labelled by
        // whether the module locks them. High-level attributes are always shown in red, ignoring
        // color.
        var attr = Cfg.ParticleMAttr.GetData(attrId);
        if (attrId == 0)
        {
            return GetMainAttrDesc(p);
        }       
        string lockStr = attr.name;
        if (p.IsAttrIdLock(attrId))
        {
            lockStr = Lang.Get("固定");            
        }
        else
        {
            lockStr = Lang.Get("随机");
        }
        if (Cfg.ParticleMAttr.IsHighLvAttr(attrId))
        {
            return Lang.Get("<Color=#00ffccff>[{0}]</Color> <Color=#FF3333FF>{1}</Color>", lockStr, attr.desc);
        }
        else
        {
            if (string.IsNullOrEmpty(color))
            {
                return Lang.Get("<Color=#00ffccff>[{0}]</Color> {1}", lockStr, attr.desc);
            }
            else
            {
                return Lang.Get("<Color={2}>[{0}] {1}</Color>", lockStr, attr.desc, color);
            }
        }       
    }

    public P_Item GetCostItemId(PMReform state)
    {        
        // Parses the configured cost string for the given reform state and returns only its first
        // item.
        return GlobalUtils.ParseItem(Cfg.FuncAttr.GetParticleMCost(state))[0];
    }

    /// <summary>
    /// Ids of modules gained since the list was first loaded. SetParticleOld or SetNoneNew remove
    /// them.
    /// </summary>
    HashSet<int> _newParticleM = new HashSet<int>();
    StringBuilder _sb = new StringBuilder();
    /// <summary>
    /// Maps buff id to the value summed across all fitted modules. RefreshParticleMBuff rebuilds
    /// it.
    /// </summary>
    readonly Dictionary<int, int> _particleMAttr = new Dictionary<int, int>();

    /// <summary>
    /// Walks every fitted module's attribute ids and adds each attribute's configured buffs into
    /// one table. Example: two fitted modules whose attributes each grant buff 5 worth 300 leave
    /// buff 5 at 600. Unfitted modules contribute nothing.
    /// </summary>
    private void RefreshParticleMBuff()
    {
        _particleMAttr.Clear();
        foreach (var item in _shipParticleM.Values)
        {
            for (int i = 0; i < item.Attr.Count; ++i)
            {
                var dic = Cfg.ParticleMAttr.GetData(item.Attr[i]).DicBuff;
                foreach (var kv in dic)
                {
                    if (!_particleMAttr.ContainsKey(kv.Key))
                    {
                        _particleMAttr.Add(kv.Key, kv.Value);
                    }
                    else
                    {
                        _particleMAttr[kv.Key] += kv.Value;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns 0 for a buff no fitted module grants. Values that CommanderConst.IsValuePercent
    /// flags are divided by 10000, so a stored 600 reads as 0.06.
    /// </summary>
    public float GetParticleMBuffAddValue(int buffId)
    {
        var addValue = 0f;
        if (_particleMAttr.ContainsKey(buffId))
        {
            addValue += _particleMAttr[buffId] / (CommanderConst.IsValuePercent(buffId) ? 10000f : 1.0f);
        }
        return addValue;
    }

    /// <summary>
    /// Same lookup without scaling, returning the raw summed integer.
    /// </summary>
    public int GetParticleMBuffAddValue2(int buffId)
    {
        var addValue = 0;
        if (_particleMAttr.ContainsKey(buffId))
        {
            addValue += _particleMAttr[buffId];
        }
        return addValue;
    }
}
public class P_ReformPar
{
    public string cost_item;
    public P_TempParM temp_info;
}
public class P_TempParM
{
    public int uid;
    public int id;
    public string new_attr;
}
public class P_ConfirmPar
{
    public P_ShipInfo ship_info;
    public P_ParticleM particle_matrix_info;
}
public class P_ShipAndParticleM
{
    public P_ShipInfo ship_info;
    public P_ParticleM particle_matrix_info;
    public string cost_item;
}
/// <summary>
/// One module as sent by the server. attr and lock_attr are comma-separated id strings. Attr,
/// LockAttr, MainAttrId and HighLvAttrCount stay unset until InitData parses them.
/// </summary>
public class P_ParticleM
{
    public int id;
    public int itemid;
    public string attr;
    public string lock_attr;
    public int upgrade;
    /// <summary>
    /// Expiry timestamp compared against server time; 0 marks a permanent module.
    /// </summary>
    public int ts;
    /// <summary>
    /// The ship the module is fitted to, or 0 when unfitted.
    /// </summary>
    public int ship_id;
    public int shield;

    public List<int> Attr;
    public HashSet<int> LockAttr;
    public int MainAttrId { get; private set; }
    public int HighLvAttrCount { get; private set; }

    public bool IsUpgrade()
    {
        return upgrade == 1;
    }
    public bool IsPermanent()//是否是永久的
    {
        return ts == 0;
    }

    public bool IsAttrIdLock(int attrId)
    {
        return LockAttr.Contains(attrId);
    }
    /// <summary>
    /// Lock ids must be parsed before attributes, because sorting Attr calls IsAttrIdLock. The main
    /// attribute id and high-level count are derived from the sorted list.
    /// </summary>
    public void InitData()
    {
        InitLockAttr();
        InitAttr();
        MainAttrId = Cfg.ParticleMAttr.GetMainAttrId(Attr);
        HighLvAttrCount = Cfg.ParticleMAttr.GetHighLvAttrCount(Attr);
    }
    /// <summary>
    /// 属性ID构成的字符串，逗号分隔,6维
    /// </summary>
    private void InitAttr()
    {
        if (Attr != null)
        {
            Attr.Clear();
        }
        else
        {
            Attr = new List<int>(6);
        }
        // An empty attribute string, or any entry that is not an integer, throws with the module
        // id.
        if (string.IsNullOrEmpty(attr))
        {
            throw new System.Exception("attr should not nullid=" + id);
        }
        string[] arr = attr.Split(',');
        foreach (var val in arr)
        {
            int v = 0;
            if (!int.TryParse(val, out v))
            {
                throw new System.Exception("attr format error attr =" + attr + " id=" + id);
            }
            Attr.Add(v);
        }
        // Locked ids sort ahead of unlocked ones. Example: attr "3,7,9" with lock_attr "9" puts 9
        // first, then 3 and 7. List.Sort is not stable, so order within each group may change.
        Attr.Sort((a, b) =>
        {
            var aLock = IsAttrIdLock(a) ? 0 : 1;
            var bLock = IsAttrIdLock(b) ? 0 : 1;
            return aLock - bLock;
        });
    }

   /// <summary>
   /// 属性ID构成的HashSet
   /// </summary>
    private void InitLockAttr()
    {
        if (LockAttr != null)
            LockAttr.Clear();
        else
            LockAttr = new HashSet<int>();
        // An empty lock string leaves the set empty, so no attribute counts as locked. An entry
        // that is not an integer throws.
        if (!string.IsNullOrEmpty(lock_attr))
        {
            string[] arr = lock_attr.Split(',');
            foreach (var val in arr)
            {
                int v = 0;
                if (!int.TryParse(val, out v))
                {
                    throw new System.Exception("lock_attr format error lock_attr =" + lock_attr + " id=" + id);
                }
                LockAttr.Add(v);
            }
        }
    }
}
