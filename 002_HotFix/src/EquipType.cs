public enum EquipType
{
    /// <summary>
    /// Shield is 6 and Hp is 8; values 5 and 7 are not used by any member.
    /// </summary>
    Undefined,
    Cannon, //火炮 
    Missile, //导弹 
    Laser, //激光 
    Plane, //舰载机 
    //暂定不开放
    Shield = 6, //护盾 
    //暂定不开放
    Hp = 8, //血量 
}
