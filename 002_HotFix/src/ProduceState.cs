/// <summary>
/// 生产状态
/// </summary> 
public enum ProduceState {
    /// <summary>
    /// Free is zero and is what an unset field reads.
    /// </summary>
    Free   , //闲置(未开始)
    Busy   , //生产中(或建造中，流逝时间不变)
    Wait   , //等待(建筑建造完成后)(流逝时间不变)
    Finish , //完成
    Extend , //模块扩容(解锁队列时出现)
    Use    , //模块解锁(使用时间道具时出现)
    Tip    , //模块解锁(剩余时间少于三分钟时出现)
}
