/// <summary>
/// Field 0 of cfg_ship_tech_clone.condition ("type,param,param").
/// </summary>
public static class TechCloneCondType
{
    public const string Equip = "1"; // 有装备: "1,品质"
    public const string Quality = "2"; // 战舰品质: "2,舰种,品质"
}
