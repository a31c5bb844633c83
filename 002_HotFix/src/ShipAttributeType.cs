public enum ShipAttributeType
{
    /// <summary>
    /// The attribute values are contiguous from 0 to 4. Adding one in the middle renumbers nothing
    /// only if its value is explicit.
    /// </summary>
    Laser = 0, //激光
    AirCraft = 1, //飞机
    Shield = 2, //护盾
    AntiAir = 3, //防空
    Hp = 4, //生命
}
