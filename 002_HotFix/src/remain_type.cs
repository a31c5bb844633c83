/// <summary>
/// Remain mtids (RemainsInfo.GetRemainByMtid).
/// </summary>
public enum remain_type
{
    overload_node = 30059, // no code fixes it: the next after RemainMtid's highest, 30058
}
