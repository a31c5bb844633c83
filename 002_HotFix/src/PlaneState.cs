public enum PlaneState
{
    /// <summary>
    /// None is zero and is what an unset field reads.
    /// </summary>
    None,
    Fly,        //飞往敌人
    Fire,       //开火
    Firing,     //开火中
    Hover,      //悬浮
    Over,       //返回
}
