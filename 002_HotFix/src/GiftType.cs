/// <summary>
/// Gift kinds with explicit, non-contiguous numbers, so values such as 4 or 5 match nothing.
/// </summary>
public enum GiftType
{
    Captain = 2,
    DeadStar = 3,
    Pirates = 6,
    VipGift = 9,
    Gemini = 10,
    Pay1 = 11,
    Pay2 = 12,
    Pay3 = 13,
    Pay4 = 14,
    MonthCard = 15,
    RandomItems = 16,
}
