/// <summary>
/// 遗物抽奖类型.
/// </summary>
public enum DrawType
{
    Free = 1, // 免费抽奖
}
