public enum ModType
{
    /// <summary>
    /// Locked is zero and is what an unset field reads.
    /// </summary>
    Locked,         //锁定
    Active,         //正常
    Defeat,         //击败
    Sweep,          //扫荡
}
