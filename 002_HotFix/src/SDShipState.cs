/// <summary>
/// Only Defense has an explicit value; the rest count up from it, giving Lock the value 4.
/// Declaration order fixes the numbers.
/// </summary>
public enum SDShipState
{
    //守卫
    Defense = 0,
    //维修中
    Repairing,
    //待命
    Wait,
    //自由
    Free,
    //已锁定
    Lock
}
