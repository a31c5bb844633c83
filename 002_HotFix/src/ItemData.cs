/// <summary>
/// 道具数据
/// </summary>
public struct ItemData
{
    /// <summary>
    /// A struct, so assignment copies both fields; a default value has id and count of zero.
    /// </summary>
    public int id;
    public int count;
}
