namespace HotFix.UI.Res
{
    /// <summary>
    /// Half is 0 and Full is 1 implicitly, so a default or unset value reads as Half.
    /// </summary>
    public enum ResTipIconType
    {
        /// <summary>
        /// 半个
        /// </summary>
        Half,

        /// <summary>
        /// 满
        /// </summary>
        Full
    }
}
