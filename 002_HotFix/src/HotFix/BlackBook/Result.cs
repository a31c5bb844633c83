namespace HotFix.BlackBook
{
    /// <summary>
    /// 一次行为的返回结果
    /// </summary>
    public enum Result
    {
        /// <summary>
        /// 默认值
        /// </summary>
        Idle,

        /// <summary>
        /// 执行成功
        /// </summary>
        Success,

        /// <summary>
        /// 进行中
        /// </summary>
        Running,

        /// <summary>
        /// 执行失败
        /// </summary>
        Failure
    }
}
