/// <summary>
/// 协议里的开关值
/// </summary>
public enum TOggle
{
    OFF,
    ON,
}
