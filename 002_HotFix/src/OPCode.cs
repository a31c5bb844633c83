/// <summary>
/// Opcodes of activity pushes (after NetOpCode's).
/// </summary>
public enum OPCode
{
    PUSH_ACT_2113_GIFT_ARRANGE = 2012, // 2113/2114礼包重排
    PUSH_ACT_2118_GIFT_ARRANGE = 2013, // 2118礼包重排
}
