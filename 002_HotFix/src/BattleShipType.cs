/// <summary>
/// A battle ship's type by its weapon; the same numbers as ShipType's weapon names (DataShip.cs).
/// </summary>
public enum BattleShipType
{
    LaserGun = 1,
    Cannon = 2,
    Missile = 3,
    LargeLaser = 4,
    PlaneSquadron = 5,
}
