/// <summary>
/// _PlnItemMod.ShowProduction 的 specialType: 0 is the plain reward grid.
/// </summary>
public enum Act2108SpecialIndividual
{
    Act2108_Module = 1, //2108模组包
}
