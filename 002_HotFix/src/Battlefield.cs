/// <summary>
/// 战场
/// </summary>
public static class Battlefield
{
    /// <summary>
    /// 战舰部件的位置编号(1 到 6)
    /// </summary>
    public enum Unit
    {
        B = 1,
        CV,
        CA,
        DD,
        SS,
        SY,
    }
}
