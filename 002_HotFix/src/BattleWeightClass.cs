/// <summary>
/// battle_weight of a ship: 1 takes the front row (slots 1-3), 3 the back row (4-6), 2 either (DataShip.SortOrder).
/// </summary>
public enum BattleWeightClass
{
    Mainforce = 1,
    Minor = 2,
    Barrage = 3,
}
