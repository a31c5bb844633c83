/// <summary>
/// A battle ship's type by its weapon; the same numbers as ShipType's weapon names.
/// </summary>
public enum BattleShipType
{
    LaserGun = ShipType.Lazer,
    Cannon = ShipType.Gun,
    Missile = ShipType.Missile,
    LargeLaser = ShipType.Pronunciamento,
    PlaneSquadron = ShipType.Plane,
}
