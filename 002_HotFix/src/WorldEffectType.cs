/// <summary>
/// Collects the names of world effects as string constants, so callers use a field instead of
/// repeating a literal; a name like these is what WorldEffect.Get takes. Most values are bare names
/// while some carry a "World/" prefix. As const fields their values are copied into calling code at
/// compile time, so editing one needs those callers rebuilt.
/// </summary>
public class WorldEffectType {
    
    public const string ShieldFlat = "world_shield_low_2";
    public const string ShieldSphere= "world_shield_low";
    public const string ShieldSphereLarge = "world_shield_high";
    public const string Damage = "world_damage_low";
    public const string DamageLarge = "world_damage_high";
    public const string Harvest = "PFB_Event_Complete";
    public const string Selected = "world_selected_mini";
    public const string SelectedLarge = "world_selected_large";

    public const string StarDestroyerGun = "PFB_World_Jianxingpao_start";
    public const string StarDestroyerCharge = "PFB_World_Jianxingpao_xuli1";
    public const string GridHighLight_5x5 = "pfb_grid_dotted_line";
    public const string StarDestoryerFly = "PFB_World_Jianxingpao_fly";
    public const string StarDestoryerHit = "PFB_World_Jianxingpao_hit";

    public const string DeadStar = "pfb_moon_battle";

    public const string StarGateLink = "pfb_world_star_gate_link";

    public const string Act2111PointBlue = "World/PFB_World_LightLine_Blue";
    public const string Act2111PointRed = "World/PFB_World_LightLine_Blue";
    public const string Act2111PointGreen = "World/PFB_World_LightLine_Blue";

}
