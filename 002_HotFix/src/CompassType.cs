public enum CompassType 
{
    /// <summary>
    /// Values start at 1, so a zero compass value matches no member.
    /// </summary>
    Pirate=0x01,                 //海盗
    LegendPirate = 0x02,        // 传奇海盗
    Fission = 0x03,            //裂变战 ：收到王者之战的推荐改成裂变战（一）
    UnitBin = 0x04,            // 利品（海量奖励）
    Resources = 0X05,        // 资源（操作奖励）
}
