/// <summary>
/// Item config usage values: boxes that open into items show the reward magnifier.
/// </summary>
public enum ItemUsage
{
    ItemBox = 2,
    ExpItemBox = 5,
}
