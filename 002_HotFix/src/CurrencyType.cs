/// <summary>
/// Currencies by item id, and the confirmation opcodes of spending them.
/// </summary>
public static class CurrencyType
{
    public const int Gold = ItemId.Gold; //氪晶
    public const int GoldStone = ItemId.Gold;
    public const int ActExpendGold2110 = 2110; // prompt opcode, value chosen
}
