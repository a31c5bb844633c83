/// <summary>
/// Mall goods types: 2 and 7 are the free daily goods (both show sell_count), 6 the VIP month card.
/// Which of 2 and 7 is the one-a-day kind is chosen.
/// </summary>
public enum VipTypeEnum
{
    DayFree = 2,
    DayFreeOne = 7,
}
