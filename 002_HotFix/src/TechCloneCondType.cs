/// <summary>
/// Field 0 of cfg_ship_tech_clone.condition (the values of TechCloneTypeStr; equipment conditions start "100,").
/// </summary>
public static class TechCloneCondType
{
    public const string Equip = "100"; // 有装备: "100,品质,件数"
    public const string Quality = "200"; // 战舰品质: "200,舰种,品质,艘数"
}
