namespace ActCfg.Base
{
    /// <summary>
    /// 活动 id (aid)
    /// </summary>
    public enum ActId
    {
        ActId2108 = 2108,
    }
}
