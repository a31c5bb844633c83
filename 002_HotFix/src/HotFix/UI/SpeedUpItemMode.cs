namespace HotFix.UI
{
    /// <summary>
    /// The values start at 1, so 0 matches no mode.
    /// </summary>
    public enum SpeedUpItemMode
    {
        /// <summary>
        /// 直接完成科技
        /// </summary>
        Compelete = 1,

        /// <summary>
        /// 免费
        /// </summary>
        Free = 2,

        /// <summary>
        /// 加速道具
        /// </summary>
        Item = 3,

        /// <summary>
        /// 礼包道具
        /// </summary>
        Gift = 4,

        /// <summary>
        /// 韩国版Pass卷
        /// </summary>
        KrItem = 5,
    }
}
