/// <summary>
/// 建筑 (building type and its home position): Barrack is the main base, 10, whose other bases sit
/// at 1010, 2010 and 3010.
/// </summary>
public enum Bh_Constructing
{
    Barrack = 10,
}
