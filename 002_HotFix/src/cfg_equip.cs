/// <summary>
/// Holds one equipment row and derives its headline stat from its type. GetFirePower and
/// GetAttribute pick the matching column and share the firePower cache, while GetFireDesc picks a
/// label from Lang.Get for the same type.
/// </summary>
public class cfg_equip
{
    public int id { get; set; }//id
    /// <summary>
    /// Casts the stored integer on every read with no range check, so a number outside EquipType
    /// gives an undeclared enum value.
    /// </summary>
    public EquipType equipType { get { return (EquipType)type; } }//类型Id
    public int type { get; set; }//类型Id
    private string _name; public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } } //装备名
    private string _desc; public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } } //装备描述
    public int model { get; set; }//装备模型
    public int cannon { get; set; }//炮击
    public int laser { get; set; }//激光
    public int missile { get; set; }//导弹
    public int plane { get; set; }//制空炮
    public int armor { get; set; }//装甲
    public int shield { get; set; }//护盾
    public int anti_aircraft { get; set; }//防空炮
    public int hp { get; set; }//载量
    public string needitem { get; set; }//合成材料
    public string icon { get; set; }//图标
    public string icon2 { get; set; }//图标灰色版
    
    /// <summary>
    /// Cache shared by GetFirePower and GetAttribute; zero means not yet computed, so a type whose
    /// column is zero is re-read from that column on every call.
    /// </summary>
    public int firePower;

    public int GetFirePower()
    {
        if (firePower != 0)
        {
            return firePower;
        }

        switch (equipType)
        {
            case EquipType.Cannon:
                firePower = this.cannon;
                return cannon;
            case EquipType.Laser:
                firePower = this.laser;
                return laser;
            case EquipType.Missile:
                firePower = this.missile;
                return missile;
            case EquipType.Plane:
                firePower = this.plane;
                return plane;

        }

        return 0;
    }

    /// <summary>
    /// Works like GetFirePower but also covers Shield and Hp. Those two cases return their column
    /// without setting firePower, so a later GetFirePower call still sees zero and falls through to
    /// 0.
    /// </summary>
    public int GetAttribute()
    {
        if (firePower != 0)
        {
            return firePower;
        }

        switch (equipType)
        {
            case EquipType.Cannon:
                firePower = this.cannon;
                return cannon;
            case EquipType.Laser:
                firePower = this.laser;
                return laser;
            case EquipType.Missile:
                firePower = this.missile;
                return missile;
            case EquipType.Plane:
                firePower = this.plane;
                return plane;
            case EquipType.Shield:
                return shield;
            case EquipType.Hp:
                return hp;
        }

        return 0;
    }

    /// <summary>
    /// Returns an empty string for any type not listed, so callers get no label rather than an
    /// exception.
    /// </summary>
    public string GetFireDesc()
    {
        switch (equipType)
        {
            case EquipType.Cannon:
                return Lang.Get("激光秒伤");
            case EquipType.Laser:
                return Lang.Get("激光秒伤");
            case EquipType.Missile:
                return Lang.Get("制空秒伤");
            case EquipType.Plane:
                return Lang.Get("制空秒伤");
            case EquipType.Hp:
                return Lang.Get("士兵载量");
            case EquipType.Shield:
                return Lang.Get("激光和制空防御");
        }
        return "";
    }

    public int paperId;


}
