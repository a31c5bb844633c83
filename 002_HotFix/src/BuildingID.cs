/// <summary>
/// Building types by name (see BuildingType; ID_1050 is the building of type 1050).
/// </summary>
public static class BuildingID
{
    public const int Command_Center = 10; //指挥中心
    public const int JumpGate = 20; //空间隧道
    public const int TimeMechine = 52; //时光机 (value chosen: a type BuildingTypes leaves free)
    public const int ID_1050 = 1050;
}
