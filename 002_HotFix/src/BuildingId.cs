/// <summary>
/// Building types named for their activation checks (ta_building.BuildingType; value chosen: a type BuildingTypes leaves free).
/// </summary>
public static class BuildingId
{
    public const int TimeMechine = 52; //时光机
}
