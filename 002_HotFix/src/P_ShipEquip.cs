using System;

[Serializable]
public class P_ShipEquip {
    /// <summary>
    /// -1 means not resolved yet; the id getter fills it in from the config on first use.
    /// </summary>
    int _id = -1;
    public EquipType e_id;
    /// <summary>
    /// 装备型号 0-50
    /// </summary>
    public int model;
    /// <summary>
    /// id
    /// </summary>
    public int id
    {
        get
        {
            // Cached after the first read; Clone clears it, but changing e_id or model directly
            // leaves the old id in place.
            if (this._id == -1)
                this._id = Cfg.Equip.GetEquipEid(this.e_id, this.model);
            return this._id;
        }
    }
    /// <summary>
    ///   装备 Id   user_equip_id
    /// </summary>
    public int ue_id;
    /// <summary>
    ///  船只 Id  user_ship_id
    /// </summary>
    public int uship_id;
    /// <summary>
    ///   船只上的位置 (安装的位置是相同的服务器，不指定的化是随机的)user_ship_position
    /// </summary>
    public int uship_slot;
    /// <summary>
    /// hero id
    /// </summary>
    public int hid; 
    /// <summary>
    /// 装甲id
    /// </summary>
    public int plating_id;
    /// <summary>
    /// 随机装甲id
    /// </summary>
    public int rand_plating_id;
    /// <summary>
    /// 返回装备是否为空
    /// </summary>
    /// <returns>是否装备为空</returns>
    public bool IsEmpty()
    {
        // 0 in ue_id marks an empty slot; reward handling skips these.
        return this.ue_id == 0;
    }
    public bool IsOnShip()
    {
        return this.uship_id != 0;
    }
    /// <summary>
    /// 使用克隆方式把装备信息复制到当前装备
    /// </summary>
    /// <param name="info">要克隆的装备信息</param>
    public void Clone(P_ShipEquip info)
    {
        this.e_id = info.e_id;
        this.model = info.model;
        this._id = -1;
        this.ue_id = info.ue_id;
        this.uship_id = info.uship_id;
        this.uship_slot = info.uship_slot;
        this.hid = info.hid;
        this.plating_id = info.plating_id;
        this.rand_plating_id = info.rand_plating_id;
    }

    public int qua
    {
        get
        {
            return Cfg.ShipEquip.GetData(this.id).quality;
        }
    }
}
