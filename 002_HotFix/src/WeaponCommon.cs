/// <summary>
/// Weapon enums. WeaponEffectType starts at Undefined = -1 and leaves 1 and 3 unassigned.
/// </summary>
public enum WeaponDirection
{
    Left,
    Right,
    Forward,
    AtkToDef
}

public enum WeaponEffectStage
{
    Fire = 0,
    Bullet = 1,
    Hit = 2
}

public enum WeaponEffectType
{
    Undefined = -1,
    Cannon = 0,
    Laser = 2,
    Plane = 4,
    Gun = 5,
    Missile = 6,
    Energy = 7,
    Scatter = 8,
    TrailEffect = 9
}
