/// <summary>
/// Ship type in battle, the same numbers as ShipType: 1 cannon, 2 missile, 3 laser, 4 large laser
/// (ZhanLie), 5 plane squadron (HangMu).
/// </summary>
public enum BattleShipType
{
    Cannon = 1,
    Missile = 2,
    LaserGun = 3,
    LargeLaser = 4,
    PlaneSquadron = 5,
}
