/// <summary>
/// 地块类型 (land_type) not in PlanetTypeID; the next free code after Act2110Boss (821).
/// </summary>
public enum LandType
{
    Act2110Castle = 822, //2110反击战城
}
