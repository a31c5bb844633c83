public enum FleetGroupWorkingType
{
    /// <summary>
    /// Normal is zero and is what an unset field reads.
    /// </summary>
    Normal = 0,//正常模式
    ChangeIndex = 1,//变更编队下标(指需要加载模型)
}
