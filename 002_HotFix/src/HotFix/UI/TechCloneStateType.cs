namespace HotFix.UI
{
    /// <summary>
    /// The values are explicit, from 0 to 2, with Lock as the default.
    /// </summary>
    public enum TechCloneStateType
    {
        Lock = 0,
        Unlock = 1,
        Actived = 2,
        /// <summary>Not activated yet: the Lock that an unknown id reads as.</summary>
        Undefine = Lock,
    }
}
