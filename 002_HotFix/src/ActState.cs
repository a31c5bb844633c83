/// <summary>
/// 活动入口开放状态; UNDEFINED (0) differs from every real state.
/// </summary>
public enum ActState
{
    UNDEFINED,
    CLOSE, //关闭
    PRE_OPEN, //预开启
    OPEN, //开启
}
