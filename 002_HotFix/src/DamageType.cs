/// <summary>
/// Integer codes 0 through 6 that classify a hit result, held as plain int constants rather than
/// enum members.
/// </summary>
public static class DamageType
{    
    public const int Normal = 0;
    public const int Miss = 1;
    public const int Crit = 2;
    public const int Shield = 3;
    public const int Explode =4;

    public const int ReduceHp = 5;
    /// <summary>
    /// 表不用显示飘字，走的是固定表格来显示
    /// </summary>
    public const int NotShowHint = 6;
}
