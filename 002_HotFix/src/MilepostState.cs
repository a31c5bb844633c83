/// <summary>
/// Default is declared last but holds 0, so an unset field reads as Default, not Locked; Doing to
/// Completed count up from Locked as 2 to 5.
/// </summary>
public enum MilepostState
{
    Locked = 1,    //未解锁
    Doing,         //进行中
    Normal,        //通常态
    Reward,        //可领奖
    Completed,     //已完成
    Default = 0,   //程序判断未解锁
}
