/// <summary>
/// Currencies by item id, and the confirmation opcodes of spending them.
/// </summary>
public enum CurrencyType
{
    GoldStone = ItemId.Gold,
    ActExpendGold2110 = 2110,
}
